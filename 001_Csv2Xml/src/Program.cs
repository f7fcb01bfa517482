/*
 * Converts a Shift_JIS CSV file named by the first argument into XML saved at the second. The
 * title line is skipped, and each row with more than two fields becomes an Item holding columns 0
 * to 2, with a leading dot added to both MIB values.
 */
using Microsoft.VisualBasic.FileIO;
using System;
using System.Text;
using System.Xml.Linq;

namespace Csv2Xml
{
    class Program
    {
        static int Main(string[] args)
        {
            // Shift_JIS needs the code pages provider registered first, or GetEncoding throws.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            using (var parser = new TextFieldParser(args[0], Encoding.GetEncoding("Shift_JIS")))
            {
                parser.TextFieldType = FieldType.Delimited;
                parser.SetDelimiters(",");
                parser.HasFieldsEnclosedInQuotes = true;
                parser.TrimWhiteSpace = true;

                var root = new XElement("Root");

                parser.ReadLine(); // ドキュメントのタイトル行を読み飛ばす
                while (!parser.EndOfData)
                {
                    var columns = parser.ReadFields();
                    // Rows with two or fewer fields are skipped silently, and columns past the
                    // third are ignored.
                    if (columns.Length > 2)
                    {
                        // ModelMIBが．で始まらなかったら，補う
                        var modelMIB = columns[0];
                        if (!modelMIB.StartsWith("."))
                        {
                            // For example, "1.3.6" becomes ".1.3.6", and an empty field becomes
                            // ".".
                            modelMIB = "." + modelMIB;
                        }

                        // VersionMIBが．で始まらなかったら，補う
                        var versionMIB = columns[2];
                        if (!versionMIB.StartsWith("."))
                        {
                            versionMIB = "." + versionMIB;
                        }

                        var newXElement = new XElement("Item",
                            new XElement("ModelMIB", modelMIB),
                            new XElement("Model", columns[1]),
                            new XElement("VersionMIB", versionMIB));

                        root.Add(newXElement);
                    }
                }

                // Only the save is guarded: missing arguments or an unreadable input file still
                // throw out of Main.
                try
                {
                    root.Save(args[1]);
                    return 0;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    return 1;
                }
            }
        }
    }
}
