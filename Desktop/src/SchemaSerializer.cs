/*
 * Writes a schema for a type to a stream through a TypeGraphWriter: the root type first, then the
 * referenced types it reports, then the writer's fuv types, then a closing writer call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class SchemaSerializer
{
    public static void WriteSchema(Stream stream, Type type, string name, ReplacementRules rules, ContractResolver resolver, bool flag)
    {
        if (rules == null)
        {
            // Null rules become a new set with enableFallback on.
            rules = new ReplacementRules();
            rules.enableFallback = true;
        }
        resolver = resolver ?? new DefaultContractResolver();
        TypeGraphWriter writer = new TypeGraphWriter(rules, stream, resolver, flag);
        writer.fvs(name, null, null, type, true, out HashSet<Type> referencedTypes, 0, null);
        // The same dictionary is passed to every referenced-type call.
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        // Ordering by Name keeps the output order independent of HashSet enumeration order.
        foreach (Type item in from t in referencedTypes
                              orderby t.Name
                              select t)
        {
            writer.__n984800ca1d2679133af5f4c1(item, dictionary);
        }

        foreach (Type item2 in from t in writer.fuv
                               orderby t.Name
                               select t)
        {
            writer.__n1c17f61a31fb198d07481865(item2);
        }

        writer.__nbaeecf306e270c6749942d32();
    }
}
