/*
 * Writes generated client code for PartService to standard output. The C# generator first handles
 * the service, which reports the types used as value objects; those types are emitted next, then
 * the enums the generator lists, and the output is flushed. LocalClientGenerator then writes its
 * code to the same stream.
 */
using System;
using System.Collections.Generic;
using RalsaRo.ServiceLib.RPC.CodeGeneration;

namespace Example;

public enum Shape { Box = 1, Sphere = 2 }

public class Part
{
    public int Id;
    public string Name;
    public Shape Shape;
    public List<double> Size;
}

public class PartService
{
    public PartService(string project) { }
    public Part GetPart(int id) => null;
    public List<Part> FindParts(string name, Shape shape) => null;
    [FireAndForget] public void Touch(int id) { }
}

static class Program
{
    static void Main()
    {
        var output = Console.OpenStandardOutput();

        var cs = new CSharpGenerator(new CSharpGeneratorSettings { Namespace = "PartClient" }, output);
        // The service is generated under the name "Part"; types receives the types that the next
        // loop emits as value objects.
        cs.GenerateService("Part", null, null, typeof(PartService), true, out var types);
        foreach (var type in types) cs.GenerateValueObject(type);
        foreach (var type in cs.Enums) cs.GenerateEnum(type);
        // Flush comes before LocalClientGenerator writes to the same output.
        cs.Flush();

        LocalClientGenerator.GenerateCode(output, typeof(PartService), "PartService");
    }
}
