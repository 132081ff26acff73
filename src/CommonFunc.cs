using UnityEngine;

public static class CommonFunc
{
    //--------------------------------------------------------------------------
    /** The Y angle (degrees) that faces dir. */
    public static float GetDegree(Vector3 dir)
    {
        return Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
    }

    //--------------------------------------------------------------------------
    /** The angle brought into 0..360. */
    public static float GetDegreeAbs(float degree)
    {
        degree = degree % 360.0f;
        if (degree < 0.0f)
        {
            degree += 360.0f;
        }
        return degree;
    }

    //--------------------------------------------------------------------------
    /** The flat unit vector of the Y angle (degrees). */
    public static Vector3 GetVectorFromDegree(float degree)
    {
        float radian = degree * Mathf.Deg2Rad;
        return new Vector3(Mathf.Sin(radian), 0.0f, Mathf.Cos(radian));
    }
}
