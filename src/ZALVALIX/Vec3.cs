using UnityEngine;

namespace ZALVALIX
{
    public static class Vec3
    {
        /// <summary>A copy of v with the named parts replaced.</summary>
        public static Vector3 set(Vector3 v, float? x = null, float? y = null, float? z = null)
        {
            return new Vector3(x ?? v.x, y ?? v.y, z ?? v.z);
        }
    }
}
