namespace vc.cppcli.attributes.e
{
    /// <summary>
    /// Приписывается сборке, добавляя 'inline namespace e' в файл *.h
    /// </summary>
    [global::System.AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple=true)]
    internal class CppInlineNamespaceAttribute: System.Attribute
    {
        /// <summary>
        /// No field keeps the value, so attribute instances cannot return it.
        /// </summary>
        public CppInlineNamespaceAttribute(string value)
        {

        }
    }
}
