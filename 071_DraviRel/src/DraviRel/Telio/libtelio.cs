/*
 * Declares an empty public class with no members or behaviour.
 */
namespace DraviRel.Telio
{
    public class libtelio
    {
    }
}
