/*
 * Declares an empty marker attribute with no members and no usage restrictions.
 */
namespace Obrolia.Tools.Log.Attributes
{
    public class LogAttribute : Attribute
    {
    }
}
