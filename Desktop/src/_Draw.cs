using System.Collections.Generic;
using Vortice.Direct3D11;
using Vortice.Direct3D;
using Vortice.D3DCompiler;
using System;
#pragma warning disable IDE0059 // Unnecessary assignment of a value

