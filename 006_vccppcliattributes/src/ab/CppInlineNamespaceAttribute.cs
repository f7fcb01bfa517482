namespace vc.cppcli.attributes.ab
{
    /// <summary>
    /// Приписывается сборке, добавляя 'inline namespace ab' в файл *.h
    /// </summary>
    [global::System.AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple=true)]
    internal class CppInlineNamespaceAttribute: System.Attribute
    {
        /// <summary>
        /// The value is discarded, so readers find it only among constructor arguments in metadata.
        /// </summary>
        public CppInlineNamespaceAttribute(string value)
        {

        }
    }
}
