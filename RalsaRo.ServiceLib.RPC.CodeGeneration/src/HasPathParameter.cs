/*
 * An empty attribute class, usable only as a marker on members.
 */
using System;

namespace RalsaRo.ServiceLib.RPC.CodeGeneration
{
    public class HasPathParameter : Attribute
    {

    }

}
