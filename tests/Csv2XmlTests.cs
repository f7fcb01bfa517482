/*
 * Runs the Csv2Xml tool on a Shift_JIS CSV file and checks the XML items it writes. It then checks
 * that saving into a directory that does not exist gives exit code 1 and a message naming it.
 */
using System.IO;
using System.Text;
using Xunit;

public class Csv2XmlTests
{
    [Fact]
    public void ConvertsRowsAndReportsAFailedSave()
    {
        // Shift_JIS needs the code pages provider registered before GetEncoding can find it.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        string dir = Directory.CreateTempSubdirectory().FullName;
        string csv = Path.Combine(dir, "in.csv"), xml = Path.Combine(dir, "out.xml");
        // As the asserts show, the one-field title row and the two-field row give no item, a MIB
        // without its leading dot gains one, and a fourth field is dropped.
        File.WriteAllText(csv, "機種一覧\n1.3.6,\"プリンタ A\",1.3.7\n.1.2,Router,.2.5,extra\nonly,two\n", Encoding.GetEncoding("Shift_JIS"));

        Assert.Equal(0, Run.Tool("Csv2Xml", null, csv, xml).Code);
        string text = File.ReadAllText(xml);
        Assert.Contains("<Item>\n    <ModelMIB>.1.3.6</ModelMIB>\n    <Model>プリンタ A</Model>\n    <VersionMIB>.1.3.7</VersionMIB>\n  </Item>", text.Replace("\r", ""));
        Assert.Contains("<ModelMIB>.1.2</ModelMIB>\n    <Model>Router</Model>\n    <VersionMIB>.2.5</VersionMIB>", text.Replace("\r", ""));
        Assert.Equal(2, text.Split("<Item>").Length - 1);

        var failed = Run.Tool("Csv2Xml", null, csv, Path.Combine(dir, "missing", "out.xml"));
        Assert.Equal(1, failed.Code);
        Assert.Contains("missing", failed.Output);
    }
}
