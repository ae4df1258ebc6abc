/*
 * Declares the class interface of the launch registration component (ProgId VelnoTix.CoVelnoTix),
 * through which the created object is used as an IVelnoTix.
 */
using System.Runtime.InteropServices;

namespace VelnoTix
{
    [ComVisible(true)]
    public interface CCoVelnoTix : IVelnoTix
    {
    }
}
