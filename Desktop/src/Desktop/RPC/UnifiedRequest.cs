/*
 * Request class holding a single Auth string.
 */
using RalsaRo;
using RalsaRo.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Desktop.RPC {
  public class UnifiedRequest {
    public string Auth;
  }
}
