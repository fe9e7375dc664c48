using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Sweeper
{
    [Serializable]
    public class Coord
    {
        // Attributes
        public int X, Y;

        // Construct
        public Coord(int x, int y)
        {
            X = x;
            Y = y;
        }
        public Coord Clone()
        {
            return new Coord(X, Y);
        }

        // Operators
        public static Coord operator +(Coord c1, Coord c2)
        {
            return new Coord(c1.X + c2.X, c1.Y + c2.Y);
        }
        public static Coord operator -(Coord c1, Coord c2)
        {
            return new Coord(c1.X - c2.X, c1.Y - c2.Y);
        }
        public static bool operator ==(Coord c1, Coord c2)
        {
            if (ReferenceEquals(c1, null))
            {
                if (ReferenceEquals(c2, null))
                    return true;
                else
                    return false;
            }
                

            return c1.Equals(c2);
        }

        public static bool operator !=(Coord c1, Coord c2)
        {
            return !(c1 == c2);
        }

        public Vector3 ToVector3()
        {
            return new Vector3(X, Y, 0);
        }
        public override string ToString()
        {
            return "Coord(" + X + ", " + Y + ")";
        }

        /// <summary>
        /// Throws InvalidCastException when obj is not a Coord.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(obj, null)) return false;

            Coord other = (Coord)obj;
            return X == other.X && Y == other.Y;
        }

        /// <summary>
        /// Hash follows the values, as Equals does, so equal coords land in the same bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return X * 397 ^ Y;
        }
    
    }

    public enum Directions { Up, Down, Left, Right }

    // Enumerations
    public enum Types
    {
        Blue, Red,
        // Items
        Throw, MoveBoard, MoveLine, Swap, Count,
        // Visual directions
        Start, End,
        Portal
    }

    /// <summary>
    /// Relies on enum order: Up and Down are 0 and 1, Left and Right are 2 and 3.
    /// </summary>
    public static bool IsHorizontal(Directions d) { return (int) d >= 2;  }
    public static bool IsVertical(Directions d) { return (int) d <= 1; }

    // Shifts the array, similar in style as the functions from below
    public static void ShiftArray<T>(T[,] matrix, Directions direction, Coord axis)
    {
        // A temporary array T
        T temp = default(T);

        int m, n;

        switch (direction)
        {
            // Up moves each cell to a higher Y; the top cell wraps to Y 0, e.g. column [a,b,c]
            // becomes [c,a,b].
            case Directions.Up:
                // Boundary condition - Y axis
                n = matrix.GetLength(1);

                // Stores last cell
                temp = matrix[axis.X, n - 1];

                // Shift the array upwards and fill the gap
                for (int y = n - 1; y > 0; y--)
                {
                    matrix[axis.X, y] = matrix[axis.X, y - 1];
                }
                matrix[axis.X, 0] = temp;

                break;

            // Down is the reverse of Up: [a,b,c] becomes [b,c,a].
            case Directions.Down:
                // Boundary condition - Y axis
                n = matrix.GetLength(1);

                // Stores first cell
                temp = matrix[axis.X, 0];

                // Shift the array upwards and fill the gap
                for (int y = 0; y < n - 1; y++)
                {
                    matrix[axis.X, y] = matrix[axis.X, y + 1];
                }
                matrix[axis.X, n - 1] = temp;

                break;

            // Left moves cells to lower X; X 0 wraps to the last column.
            case Directions.Left:

                // Boundary condition - X axis
                m = matrix.GetLength(0);


                temp = matrix[0, axis.Y];

                for (int x = 0; x < m - 1; x++)
                {
                    matrix[x, axis.Y] = matrix[x + 1, axis.Y];
                }
                matrix[m - 1, axis.Y] = temp;
                break;

            case Directions.Right:
                // Boundary condition - X axis
                m = matrix.GetLength(0);

                // Stores last cell
                temp = matrix[m - 1, axis.Y];

                // Shift the array upwards and fill the gap
                for (int x = m - 1; x > 0; x--)
                {
                    matrix[x, axis.Y] = matrix[x - 1, axis.Y];
                }
                matrix[0, axis.Y] = temp;
                break;
        }
    }
    
    /// <summary>
    /// Fisher-Yates shuffle using Unity's random; Range excludes the upper bound, so index length-1
    /// is included.
    /// </summary>
    public static void ShuffleArrayUnity<T>(T[] array)
    {
        // Length of array
        int length = array.Length;

        while (length > 1)
        {
            // Chose a random object in the remaining list
            int n = UnityEngine.Random.Range(0, length--);
            T temp = array[n];

            // Put it at the end of the array
            array[n] = array[length];
            array[length] = temp;
        }
    }

    // Shuffles an array based in a C# random
    public static void ShuffleArray<T>(T[] array, System.Random rnd)
    {
        // Length of array
        int length = array.Length;

        while (length > 1)
        {
            // Chose a random object in the remaining list
            int n = rnd.Next(length--);
            T temp = array[n];

            // Put it at the end of the array
            array[n] = array[length];
            array[length] = temp;
        }
    }

    // Iterates through children array
    // From answer https://answers.unity.com/questions/12303/finding-object-by-tag-in-child-two-levels-down.html
    public static Transform FindChildWithTag(Transform t, string tag)
    {
        var children = t.Cast<Transform>().ToList();
        foreach (var child in children)
        {
            if (child.CompareTag(tag))
                return child;
        }
        return null;
    }

    /// <summary>
    /// Returns null, not an empty array, when no direct child matches; only direct children are
    /// searched.
    /// </summary>
    public static Transform[] FindChildrenWithTag(Transform t, string tag)
    {
        var children = t.Cast<Transform>().ToList();
        List<Transform> found = new List<Transform>();
        foreach (var child in children)
        {
            if (child.CompareTag(tag))
                found.Add(child);
        }
        if (found.Count > 0)
            return found.ToArray();

        return null;
    }

    /// <summary>
    /// Penner bounce ease; currentTime is normalised to 0..1 and split into four parabola arcs
    /// ending at 1.
    /// </summary>
    public static float ease_out_bounce(float currentTime, float initialValue, float changeInValue, float duration)
    {
        if ((currentTime /= duration) < (1 / 2.75f)) {
			return changeInValue*(7.5625f*currentTime*currentTime) + initialValue;
		} else if (currentTime < (2/2.75f)) {
			return changeInValue*(7.5625f*(currentTime-=(1.5f/2.75f))*currentTime + .75f) + initialValue;
		} else if (currentTime < (2.5f/2.75f)) {
			return changeInValue*(7.5625f*(currentTime-=(2.25f/2.75f))*currentTime + .9375f) + initialValue;
		} else {
			return changeInValue*(7.5625f*(currentTime-=(2.625f/2.75f))*currentTime + .984375f) + initialValue;
		}
    }
    
    /// <summary>
    /// Returns exactly initial+change at the end, since 1-2^-10 alone stops at about 0.999.
    /// </summary>
    public static float ease_out_expo(float currentTime, float initialValue, float changeInValue, float duration){
			return (currentTime==duration) ?  initialValue + changeInValue : changeInValue * (-Mathf.Pow(2, -10*currentTime/duration) + 1) + initialValue;
    }

    /// <summary>
    /// An overshoot of 1.70158 pushes the curve roughly 10 percent past the target before settling.
    /// </summary>
    public static float ease_out_back(float currentTime, float initialValue, float changeInValue, float duration, float overshoot = 1.70158f)
        {
			    return changeInValue*((currentTime=currentTime/duration-1)*currentTime*((overshoot+1)*currentTime + overshoot) + 1) + initialValue;
        }
    public static float ease_in_back(float currentTime, float initialValue, float changeInValue, float duration, float overshoot = 1.70158f)
        {
			    return changeInValue*(currentTime/=duration)*currentTime*((overshoot+1)*currentTime - overshoot) + initialValue;
        }

    public static float ease_inout_quad(float currentTime, float initialValue, float changeInValue, float duration)
    {
        // Quadratic in over the first half, out over the second; at mid time it returns half the
        // change.
        float newTime = 2 * currentTime / duration;
        if (newTime < 1) return changeInValue / 2 * newTime * newTime + initialValue;
        return -changeInValue / 2 * ((newTime - 1) * (newTime - 3) - 1) + initialValue;
    }
}
