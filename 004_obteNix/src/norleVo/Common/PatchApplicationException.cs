/*
 * Two exception types: one built with no arguments, the other passing its message to the base.
 */
namespace norleVo.Common
{
    public class NoUpdatePathToNewestException:System.Exception
    {
        public NoUpdatePathToNewestException(){}
    }

    public class PatchApplicationException:System.Exception
    {
        public PatchApplicationException(string message):base(message){}
    }
}
