/*
 * A mutable double-precision value type that serves as both a 2D point and a 2D vector. It
 * provides component-wise arithmetic operators, length, distance and angle queries, rotation and
 * normalization, swizzle properties that build reordered 2D and 3D values, and text conversion
 * using an invariant culture format provider. Equality compares components exactly, and ordering
 * sorts by X first, then by Y. Rotate, RotateAround, Normalize, RoundTo and the Self and Swapped
 * setters change the struct in place, so they affect only the variable or field they are called
 * on.
 */
using System.Diagnostics.Contracts;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using System;

/// <summary>
/// A structure representing 2D points or vectors.
/// </summary>
public struct Vector2D : IComparable<Vector2D>
{
    /// <summary>
    /// Horizontal value for a 2D point / vector.
    /// </summary>
    public double X;

    /// <summary>
    /// Vertical value for a 2D point / vector.
    /// </summary>
    public double Y;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="x">X value.</param>
    /// <param name="y">Y Value.</param>
    public Vector2D(double x, double y)
    {
        X = x;
        Y = y;
    }

    /// <summary>
    /// Copy constructor.
    /// </summary>
    /// <param name="copyFrom">Point vector to copy from.</param>
    public Vector2D(Vector2D copyFrom)
    {
        X = copyFrom.X;
        Y = copyFrom.Y;
    }
    /// <summary>
    /// Compares two instance of type <see cref="Vector2D"/>.
    /// </summary>
    /// <param name="compareToFoo">Point to compare to.</param>
    /// <returns>An integer that compared relative order of this <see cref="Vector2D"/>
    /// instance and <paramref name="compareToFoo">passeed point</paramref>.</returns>
    public int CompareTo(Vector2D compareToFoo)
    {
        // The ordering is lexicographic: (1,5) against (2,0) gives -1 because X is smaller, and
        // (2,1) against (2,0) gives 1. If either value holds NaN, every test fails and the result
        // is -1, even when a value is compared with itself.
        if (X > compareToFoo.X)
            return 1;

        else if (X == compareToFoo.X && Y > compareToFoo.Y)
            return 1;

        else if (X == compareToFoo.X && Y == compareToFoo.Y)
            return 0;

        return -1;
    }

    public static Vector2D Zero() {
        return new Vector2D(0d, 0d);
    }
    public Float2 ToFloatPoint() {
        // Each component is cast to float, so it may lose precision.
        return new Float2((float)X, (float)Y);
    }
    public Vector2D Abs() {
        return new Vector2D(System.Math.Abs(X), System.Math.Abs(Y));
    }
    public static Vector2D Perpendicular(Vector2D vector) {
        // This turns the vector a quarter turn counterclockwise in standard axes, so (1,0) becomes
        // (0,1).
        return new Vector2D(-vector.Y, vector.X);
    }
    public override string ToString() {
        // The components are joined by a comma, but Parse splits at a space instead.
        return X.ToString(InvariantFormats.InvariantCulture2) + "," + Y.ToString(InvariantFormats.InvariantCulture2);
    }
    
    public string ToFormattedString(string format) {
        return X.ToString(format, InvariantFormats.InvariantCulture2) + "," + Y.ToString(format, InvariantFormats.InvariantCulture2);
    }
    [IgnoreDataMember]
    [Swizzle]
    public Vector2D Self {
        get {
            return this;
        }
        set {
            // The setter replaces the whole struct, so both components change together.
            this = value;
        }
    }
    [IgnoreDataMember]
    [Swizzle]
    public Vector2D Swapped {
        get {
            return new Vector2D(Y, X);
        }
        set {
            // Assigning (3,4) stores 3 in Y and 4 in X, so reading Swapped back returns (3,4).
            Y = value.X;
            X = value.Y;
        }
    }
    [IgnoreDataMember]
    [Swizzle]
    public Vector2D DoubledX {
        get {
            return new Vector2D(X, X);
        }
    }
    [IgnoreDataMember]
    [Swizzle]
    public Vector2D DoubledY {
        get {
            return new Vector2D(Y, Y);
        }
    }
    [IgnoreDataMember]
    [Swizzle]
    public Vector3 XXY {
        get {
            return new Vector3(X, X, Y);
        }
    }
    [IgnoreDataMember]
    [Swizzle]
    public Vector3 XYX {
        get {
            return new Vector3(X, Y, X);
        }
    }
    [IgnoreDataMember]
    [Swizzle]
    public Vector3 YXX {
        get {
            return new Vector3(Y, X, X);
        }
    }
    [IgnoreDataMember]
    [Swizzle]
    public Vector3 YYX {
        get {
            return new Vector3(Y, Y, X);
        }
    }
    [IgnoreDataMember]
    [Swizzle]
    public Vector3 YXY {
        get {
            return new Vector3(Y, X, Y);
        }
    }
    [IgnoreDataMember]
    [Swizzle]
    public Vector3 XYY {
        get {
            return new Vector3(X, Y, Y);
        }
    }
    [IgnoreDataMember]
    [Swizzle]
    public Vector3 XXX {
        get {
            return new Vector3(X, X, X);
        }
    }
    [IgnoreDataMember]
    [Swizzle]
    public Vector3 YYY {
        get {
            return new Vector3(Y, Y, Y);
        }
    }
    public static Vector2D operator +(Vector2D left, Vector2D right) => new Vector2D(left.X + right.X, left.Y + right.Y);
    public static Vector2D operator -(Vector2D left, Vector2D right) => new Vector2D(left.X - right.X, left.Y - right.Y);
    public static Vector2D operator -(Vector2D reverted) => new Vector2D(-reverted.X, -reverted.Y);
    public static Vector2D operator *(Vector2D left, double multiplier) => new Vector2D(left.X * multiplier, left.Y * multiplier);
    /// <summary>
    /// This multiplies component by component rather than taking a dot product, so (2,3)*(4,5)
    /// gives (8,15).
    /// </summary>
    public static Vector2D operator *(Vector2D left, Vector2D right) => new Vector2D(left.X * right.X, left.Y * right.Y);
    public static Vector2D operator /(Vector2D left, double divisor) => new Vector2D(left.X / divisor, left.Y / divisor);
    /// <summary>
    /// Division follows IEEE rules, so a zero divisor component gives an infinity or NaN in that
    /// component.
    /// </summary>
    public static Vector2D operator /(Vector2D left, Vector2D right) => new Vector2D(left.X / right.X, left.Y / right.Y);
    public override bool Equals(object obj) {
        if (!(obj is Vector2D))
            return false;

        // The value is unboxed and compared with the exact == operator.
        return this == (Vector2D)obj;
    }
    public static bool operator ==(Vector2D left, Vector2D right) {
        // The comparison has no tolerance, and a NaN component never compares equal.
        if (left.X == right.X && left.Y == right.Y)
            return true;

        return false;
    }
    public static bool operator !=(Vector2D left, Vector2D right) {
        if (left.X != right.X || left.Y != right.Y)
            return true;

        return false;
    }
    public override int GetHashCode() {
        int[] array = new int[2];
        array[0] = X.GetHashCode();
        array[1] = Y.GetHashCode();
        // The two component hashes are combined by IntArrayHasher.
        return IntArrayHasher.Hash(array);
    }
    public bool IsFinite() {
        bool flag = double.IsNaN(X) || double.IsInfinity(X);
        bool flag2 = double.IsNaN(Y) || double.IsInfinity(Y);
        return !flag && !flag2;
    }
    public double SquaredLength() {
        return X * X + Y * Y;
    }
    public double Length() {
        return Math.Sqrt(X * X + Y * Y);
    }
    public double SquaredDistanceTo(Vector2D other) {
        return (other - this).SquaredLength();
    }
    public double DistanceTo(Vector2D other) {
        return (other - this).Length();
    }
    /// <summary>
    /// Atan2 returns a value in (-π, π]. Adding 2π and taking the remainder maps it into [0, 2π).
    /// For example, (0,-1) gives -π/2 + 2π = 3π/2, and (1,0) gives 2π % 2π = 0.
    /// </summary>
    public double Angle() {
        return (Math.Atan2(Y, X) + 6.2831853071795862) % 6.2831853071795862;
    }
    public double Dot(Vector2D other) {
        return X * other.X + Y * other.Y;
    }
    public bool AnyComponent(Func<double, bool> predicate) {
        // The check short-circuits, so the predicate is not called on Y when X already satisfies
        // it.
        if (predicate(X))
            return true;

        return predicate(Y);
    }
    public bool AllComponents(Func<double, bool> predicate) {
        // The predicate is called on Y only when X passes.
        if (predicate(X))
            return predicate(Y);

        return false;
    }
    public static double Cross(Vector2D left, Vector2D right) {
        // This is the z component of the 3D cross product. It is positive when right lies
        // counterclockwise from left: (1,0) crossed with (0,1) gives 1.
        return (left.X * right.Y) - (left.Y * right.X);
    }
    public static double Dot(Vector2D left, Vector2D right) {
        return left.Dot(right);
    }
    public void Rotate(double angle) {
        // The old X is saved because X is overwritten before Y is computed from it. Angles are in
        // radians, and a positive angle turns counterclockwise.
        double num = X;
        X = Math.Cos(angle) * num - Math.Sin(angle) * Y;
        Y = Math.Sin(angle) * num + Math.Cos(angle) * Y;
    }
    public void RotateAround(double angle, Vector2D center) {
        // The point is shifted so that center is the origin, rotated, then shifted back.
        double num = this.X;
        this.X = Math.Cos(angle) * (num - center.X) - Math.Sin(angle) * (this.Y - center.Y) + center.X;
        this.Y = Math.Sin(angle) * (num - center.X) + Math.Cos(angle) * (this.Y - center.Y) + center.Y;
    }
    public Vector2D RotatedAround(double angle, Vector2D center) {
        // This does the same math as RotateAround but returns a new value and leaves this one
        // unchanged.
        double x = X;
        double rotatedX = Math.Cos(angle) * (x - center.X) - Math.Sin(angle) * (Y - center.Y) + center.X;
        double rotatedY = Math.Sin(angle) * (x - center.X) + Math.Cos(angle) * (Y - center.Y) + center.Y;
        return new Vector2D(rotatedX, rotatedY);
    }
    public void RoundTo(int digits) {
        // Math.Round uses round-half-to-even by default, and digits outside 0 to 15 throw
        // ArgumentOutOfRangeException.
        X = Math.Round(X, digits);
        Y = Math.Round(Y, digits);
    }
    public static Vector2D Normalized(Vector2D vector) {
        double d = vector.Length();
        // A zero-length vector uses a scale of 0 and comes back as (0,0) rather than NaN.
        double num = (d == 0.0) ? 0.0 : (1.0 / d);
        return new Vector2D(vector.X * num, vector.Y * num);
    }
    public static double Distance(Vector2D from, Vector2D to) {
        Vector2D delta = to - from;
        return Math.Sqrt(delta.X * delta.X + delta.Y * delta.Y);
    }
    public static Vector2D Lerp(Vector2D from, Vector2D to, double amount) {
        // The amount is clamped to [0,1], so no value outside the segment is returned: an amount
        // of 1.5 gives exactly to.
        amount = Math.Min(Math.Max(amount, 0.0), 1.0);
        return from * (1.0 - amount) + to * amount;
    }
    public void Normalize() {
        double d = this.Length();
        double num = (d == 0.0) ? 0.0 : (1.0 / d);
        this.X *= num;
        this.Y *= num;
    }
    public static double AngleBetween(Vector2D first, Vector2D corner, Vector2D last) {
        // Both legs are normalized so their dot product is the cosine of the turn, clamped to
        // [-1, 1] so rounding cannot make Acos return NaN. A zero-length leg normalizes to (0,0),
        // giving a dot of 0 and a result of π/2.
        Vector2D incoming = Vector2D.Normalized(corner - first);
        Vector2D outgoing = Vector2D.Normalized(last - corner);
        double num = Math.Acos(Math.Max(-1.0, Math.Min(1.0, incoming.Dot(outgoing))));
        // For first (0,0), corner (1,0) and last (1,1), the legs are (1,0) and (0,1). The dot is
        // 0, giving π/2, and the cross is 1, so the result is +π/2. A clockwise turn makes the
        // result negative.
        if (Vector2D.Cross(incoming, outgoing) < 0.0) {
            return -num;
        }
        return num;
    }
    public static Vector2D Parse(string text) {
        try {
            // The split happens at the first space. For "1 2 3", the second part is "2 3", which
            // fails to parse.
            int num = text.IndexOf(' ');
            if (num != -1) {
                double x = double.Parse(text.Substring(0, num), InvariantFormats.InvariantCulture2);
                double y = double.Parse(text.Substring(num + 1, text.Length - (num + 1)), InvariantFormats.InvariantCulture2);
                return new Vector2D(x, y);
            }
        } catch {
        }
        // This is reached both when no space is found and when parsing fails.
        throw new ArgumentException("Bad string format : " + text);
    }
}
