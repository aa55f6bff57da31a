/*
 * Declares an empty public class with no members or behavior.
 */
namespace BackOfficeClass.Configuration
{
    public class CCategory
    {
    }
}
