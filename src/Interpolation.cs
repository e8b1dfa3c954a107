/*
 * Moves a point along a smooth curve through given waypoints, one frame per enumerator step. The
 * caller reads CurentPosition, CurentSpeed and CurentAcceliration after each MoveNext.
 * GetEnumerator checks the input and builds cubic Bézier segments, two control points between each
 * pair of waypoints. It then walks them at roughly the requested speed in units per second.
 */
using System.Collections;
using UnityEngine;

public class Interpolation
{
    public Interpolation()
    {

    }
    public Vector3 CurentPosition { get; private set; }
    public Vector3 CurentSpeed { get; private set; }
    public Vector3 CurentAcceliration { get; private set; }
    public bool isActiv
    {
        get; private set;
    }

    public IEnumerator GetEnumerator(Vector3[] dots, float[] speeds)
    {
        // The iterator body only runs on the first MoveNext, so isActiv stays false until the
        // caller starts stepping.
        isActiv = false;
        if (dots == null || speeds == null)
            return null;
        // Inputs that fail these checks yield null instead of an enumerator: fewer than three
        // dots, fewer speeds than segments, or any speed below 1e-6.
        if (dots.Length < 3)
            return null;
        if (speeds.Length < dots.Length - 1)
            return null;
        foreach (float f in speeds)
            if (f < 0.000001f)
                return null;

        return FoolSpline(dots, speeds);
    }

    IEnumerator FoolSpline(Vector3[] dots, float[] speeds)
    {
        isActiv = true;

        // The layout for n dots is 3n-2 points, with each dot at index 3i and two control points
        // between each pair of dots.
        Vector3[] AllDots = new Vector3[dots.Length * 3 - 2];


        for (int i = 0; i < dots.Length; i++)
        {
            AllDots[i * 3] = dots[i];
        }




        float oldLength = (dots[1] - dots[0]).magnitude;
        for (int i = 1; i < dots.Length - 1; i++)
        {
            float newLength = (dots[i + 1] - dots[i]).magnitude;
            float normal = (oldLength + newLength) * 2;
            Vector3 need = dots[i + 1] - dots[i - 1];
            // The tangent at a dot runs from its previous to its next neighbour and is split in
            // proportion to the lengths of the adjoining segments. For example, dots at x = 0, 1,
            // 2 give control points at 0.5 and 1.5.
            AllDots[i * 3 - 1] = dots[i] - (oldLength / normal) * need;
            AllDots[i * 3 + 1] = dots[i] + (newLength / normal) * need;
            oldLength = newLength;
        }
        // An open path starts and ends with flat tangents. A closed path, whose first and last
        // dots are equal, gets a wrap-around tangent, which keeps the seam smooth.
        if (dots[0] != dots[dots.Length - 1])
        {
            AllDots[1] = dots[0];
            AllDots[AllDots.Length - 2] = dots[dots.Length - 1];
        }
        else
        {
            float newLength = (dots[1] - dots[0]).magnitude;
            float normal = (oldLength + newLength) * 2;
            Vector3 need = dots[1] - dots[dots.Length - 2];
            AllDots[AllDots.Length - 2] = dots[0] - (oldLength / normal) * need;
            AllDots[1] = dots[0] + (newLength / normal) * need;
        }
        CurentPosition = AllDots[0];
        yield return null;



        float over = 0.005f;
        for (int i = 0, j = 0; i < dots.Length - 1; i++, j += 3)
        {
            float speed = speeds[i];
            // The first segment starts slightly past its beginning, at t = 0.005 × speed.
            float time = over * speed;
            Vector3[] coef = CalculateCoefficientsForLerp(AllDots[j], AllDots[j + 1], AllDots[j + 2], AllDots[j + 3]);

            while (time < 1)
            {
                // Frames with a zero time step hold the position, so a paused game freezes the
                // motion.
                if (Time.deltaTime > 0)
                {
                    CurentSpeed = CubeLerpFirstDerivative(coef, time);
                    CurentAcceliration = CubeLerpSecondDerivative(coef, time);
                    float normalSpeed = CurentSpeed.magnitude;
                    if (normalSpeed != 0)
                    {
                        // Dividing by the derivative's length turns the speed in units per second
                        // into a step in the curve parameter t.
                        time += (Time.deltaTime * speed) / normalSpeed;
                    }
                    else
                    {
                        Vector3 left = -5 * coef[1] / 3 + new Vector3(3, 3, 3) * (Mathf.Sqrt(Time.deltaTime * speed));
                        left = (new Vector3(left.x / coef[0].x, left.y / coef[0].y, left.z / coef[0].z));
                        time += Mathf.Min(left.x, left.y, left.z);
                    }
                    if (time > 1)
                        time = 1;
                    CurentPosition = CubeLerp(coef, time);
                }
                yield return null;
            }
            // Each segment ends exactly on its waypoint.
            CurentPosition = AllDots[j + 3];
            over = (1 - time) / speed;
        }
        yield return null;

        isActiv = false;

    }

    static Vector3 CubeLerp(Vector3 A, Vector3 B, Vector3 C, Vector3 D, float t)
    {
        Vector3[] coef = CalculateCoefficientsForLerp(A, B, C, D);
        return CubeLerp(coef, t);
    }
    static Vector3[] CalculateCoefficientsForLerp(Vector3 A, Vector3 B, Vector3 C, Vector3 D)
    {
        Vector3[] coef = new Vector3[4];
        // These are power-form coefficients of the cubic Bézier A, B, C, D, so CubeLerp returns A
        // at t = 0 and D at t = 1.
        coef[0] = (B - C) * 3 + D - A;
        coef[1] = (A + C - B - B) * 3;
        coef[2] = (B - A) * 3;
        coef[3] = A;
        return coef;
    }

    static Vector3 CubeLerpSecondDerivative(Vector3[] Coeff, float t)
    {
        // This is 6·c0·t + 2·c1, the second derivative of the cubic.
        Vector3 A = Coeff[0] * (t * 6);
        A += Coeff[1] + Coeff[1];
        return A;
    }

    static Vector3 CubeLerpFirstDerivative(Vector3[] Coeff, float t)
    {
        // This is 3·c0·t² + 2·c1·t + c2, evaluated in nested form.
        Vector3 A = Coeff[0] * (t + t + t);
        A = (A + Coeff[1] + Coeff[1]) * t + Coeff[2];
        return A;
    }
    static Vector3 CubeLerp(Vector3[] Coeff, float t)
    {
        // This evaluates the cubic in nested form, c3 + t·(c2 + t·(c1 + t·c0)).
        Vector3 A = Coeff[0] * t;
        A = (A + Coeff[1]) * t;
        A = (A + Coeff[2]) * t + Coeff[3];
        return A;
    }
}
