/*
 * Checks that assembly-level CppInlineNamespace attributes keep their strings as constructor
 * arguments that reflection metadata can read.
 */
using System.Linq;
using System.Reflection;
using Xunit;

[assembly: vc.cppcli.attributes.ab.CppInlineNamespaceAttribute("first")]
[assembly: vc.cppcli.attributes.ab.CppInlineNamespaceAttribute("second")]
[assembly: vc.cppcli.attributes.e.CppInlineNamespaceAttribute("third")]

public class AttributesTests
{
    [Fact]
    public void ValuesLiveInTheConstructorArgumentsOfTheMetadata()
    {
        // Joining namespace and value keeps apart the two attribute types that share one name, and
        // sorting takes away any reliance on metadata order.
        var values = typeof(AttributesTests).Assembly.GetCustomAttributesData()
            .Where(a => a.AttributeType.Name == "CppInlineNamespaceAttribute")
            .Select(a => a.AttributeType.Namespace + ":" + a.ConstructorArguments[0].Value)
            .OrderBy(v => v);
        Assert.Equal(new[] { "vc.cppcli.attributes.ab:first", "vc.cppcli.attributes.ab:second", "vc.cppcli.attributes.e:third" }, values);
    }
}
