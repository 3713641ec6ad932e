#region Namespaces

using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

#endregion

