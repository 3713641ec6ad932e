// The whole-number id type is the generator library's RalsaRo.RPC.RPC_ID (001); 002 names it DynamicType.
global using DynamicType = RalsaRo.RPC.RPC_ID;
