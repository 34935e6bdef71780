/*
 * TelioInstance subclass that installs the given logging during construction.
 */
using BrareVan.LibTelio.Common;

namespace BrareVan.LibTelio
{
    public class TelioWrap : TelioInstance
    {
        public TelioWrap(ITelioLogging telioLogging)
        {
            SetLogging(telioLogging);
        }
    }
}
