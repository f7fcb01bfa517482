using System;
using System.Reflection;

[assembly: vc.cppcli.attributes.ab.CppInlineNamespace("ab")]
[assembly: vc.cppcli.attributes.e.CppInlineNamespace("e")]

// Pushes the readings given on the command line (or 10, 20, 30) into a stat queue and prints their average;
// then prints the inline namespaces that this assembly is marked with.
unsafe class Example
{
    static void Main(string[] args)
    {
        StatQueue* queue = Module1.InitStatQueue((StatQueue*)Module1.@new(12));
        STAT_ITEM* item = (STAT_ITEM*)Module1.@new(12);
        foreach (string reading in args.Length > 0 ? args : new[] { "10", "20", "30" })
        {
            Module1.InitCurrentTime((ATL.CTime*)item);
            *(float*)((uint)item + 8) = float.Parse(reading);
            Module1.PushStat(queue, item);
        }
        Console.WriteLine("average of {0} readings: {1}", Module1.GetStatCount(queue), Module1.GetAverageStat(null, queue, Module1.GetStatCount(queue)));
        foreach (CustomAttributeData attribute in typeof(Example).Assembly.GetCustomAttributesData())
        {
            if (attribute.AttributeType.Name == "CppInlineNamespaceAttribute")
            {
                Console.WriteLine("{0}: inline namespace {1}", attribute.AttributeType.FullName, attribute.ConstructorArguments[0].Value);
            }
        }
    }
}
