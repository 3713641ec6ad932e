/*
 * Stores a 3x3 float matrix for 2D affine and projective transforms in a row-major nine-element
 * array. It provides builders for scale, rotation and translation, a row-by-column product, and
 * point and direction transforms. Points are row vectors multiplied on the left, so translation
 * sits in the third row, and in a product left * right the left matrix is applied first. Points
 * are divided by the homogeneous w, while directions skip both translation and that divide.
 */
using System;

internal struct Matrix32 {
    /// <summary>
    /// Row-major: index = row * 3 + column, so m12 is values[5]. Because an array is a reference
    /// inside a struct, copies of a Matrix32 share this array, and a setter called on one copy is
    /// seen by the others.
    /// </summary>
    private float[] values;

    public Matrix32(float m00, float m01, float m02, float m10, float m11, float m12, float m20, float m21, float m22) {
        values = new float[9] { m00, m01, m02, m10, m11, m12, m20, m21, m22 };
    }

    public static Matrix32 Zero() {
        return new Matrix32(0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f);
    }

    public static Matrix32 Identity() {
        return new Matrix32(1f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 1f);
    }

    /// <summary>
    /// Combines the hashes of all nine entries, matching == which compares the same nine entries.
    /// </summary>
    public override int GetHashCode() {
        int[] hashes = new int[9];
        hashes[0] = values[0].GetHashCode();
        hashes[1] = values[1].GetHashCode();
        hashes[2] = values[2].GetHashCode();
        hashes[3] = values[3].GetHashCode();
        hashes[4] = values[4].GetHashCode();
        hashes[5] = values[5].GetHashCode();
        hashes[6] = values[6].GetHashCode();
        hashes[7] = values[7].GetHashCode();
        hashes[8] = values[8].GetHashCode();
        return IntArrayHasher.Hash(hashes);
    }

    public override bool Equals(object obj) {
        if (obj is Matrix32) {
            return (Matrix32)obj == this;
        }

        return false;
    }

    /// <summary>
    /// Compares entry by entry with float != and stops at the first difference. A NaN entry makes
    /// the result false even against the same matrix.
    /// </summary>
    public static bool operator ==(Matrix32 left, Matrix32 right) {
        for (int i = 0; i < 9; i++) {
            if (left.values[i] != right.values[i]) {
                return false;
            }
        }

        return true;
    }

    public static bool operator !=(Matrix32 left, Matrix32 right) {
        return !(left == right);
    }

    /// <summary>
    /// Returns a copy, so changes to the returned array do not reach the matrix.
    /// </summary>
    public float[] ToArray() {
        return (float[])values.Clone();
    }

    /// <summary>
    /// Needs exactly nine entries in row-major order and throws ArgumentException otherwise. The
    /// array is cloned, so the caller keeps ownership of source.
    /// </summary>
    public static Matrix32 FromArray(float[] source) {
        if (source.Length != 9) {
            throw new ArgumentException(StringResolver.GetString(1490407591));
        }

        return new Matrix32 {
            values = (float[])source.Clone()
        };
    }

    public float GetM00() {
        return values[0];
    }

    public void SetM00(float value) {
        values[0] = value;
    }

    public float GetM01() {
        return values[1];
    }

    public void SetM01(float value) {
        values[1] = value;
    }

    public float GetM02() {
        return values[2];
    }

    public void SetM02(float value) {
        values[2] = value;
    }

    public float GetM10() {
        return values[3];
    }

    public void SetM10(float value) {
        values[3] = value;
    }

    public float GetM11() {
        return values[4];
    }

    public void SetM11(float value) {
        values[4] = value;
    }

    public float GetM12() {
        return values[5];
    }

    public void SetM12(float value) {
        values[5] = value;
    }

    public float GetM20() {
        return values[6];
    }

    public void SetM20(float value) {
        values[6] = value;
    }

    public float GetM21() {
        return values[7];
    }

    public void SetM21(float value) {
        values[7] = value;
    }

    public float GetM22() {
        return values[8];
    }

    public void SetM22(float value) {
        values[8] = value;
    }

    /// <summary>
    /// Entry (i, j) sums left(i, k) * right(k, j). Example: FromScale((2, 2)) * FromTranslation((3,
    /// 0)) has rows (2,0,0), (0,2,0), (3,0,1) and maps point (1, 0) to (5, 0), scaling first and
    /// then translating.
    /// </summary>
    public static Matrix32 operator *(Matrix32 left, Matrix32 right) {
        Matrix32 result = Zero();
        for (int i = 0; i < 3; i++) {
            for (int j = 0; j < 3; j++) {
                for (int k = 0; k < 3; k++) {
                    result.values[i * 3 + j] += left.values[i * 3 + k] * right.values[j + k * 3];
                }
            }
        }

        return result;
    }

    public static Matrix32 FromScale(Float2 scale) {
        return new Matrix32(scale.X, 0f, 0f, 0f, scale.Y, 0f, 0f, 0f, 1f);
    }

    /// <summary>
    /// Angle in radians. Under the row-vector convention, pi/2 gives rows (0,1,0), (-1,0,0),
    /// (0,0,1) and maps (1, 0) to (0, 1).
    /// </summary>
    public static Matrix32 FromRotation(float angle) {
        float cos = (float)Math.Cos(angle);
        float sin = (float)Math.Sin(angle);
        return new Matrix32(cos, sin, 0f, -sin, cos, 0f, 0f, 0f, 1f);
    }

    /// <summary>
    /// The offset goes in the third row, where TransformPoint adds it as the constant term.
    /// </summary>
    public static Matrix32 FromTranslation(Float2 offset) {
        return new Matrix32(1f, 0f, 0f, 0f, 1f, 0f, offset.X, offset.Y, 1f);
    }

    /// <summary>
    /// Same as the Float2 overload but computes in double before narrowing. w is the dot product of
    /// (x, y, 1) with the third column, and a zero w gives infinite or NaN coordinates.
    /// </summary>
    public Float2 TransformPoint(Vector2D point) {
        double x = values[0] * point.X + values[3] * point.Y + values[6];
        double y = values[1] * point.X + values[4] * point.Y + values[7];
        double inverseW = 1.0 / (values[2] * point.X + values[5] * point.Y + values[8]);
        return new Float2((float)(x * inverseW), (float)(y * inverseW));
    }

    public Float2 TransformPoint(Float2 point) {
        float x = values[0] * point.X + values[3] * point.Y + values[6];
        float y = values[1] * point.X + values[4] * point.Y + values[7];
        float inverseW = 1f / (values[2] * point.X + values[5] * point.Y + values[8]);
        return new Float2(x * inverseW, y * inverseW);
    }

    /// <summary>
    /// Applies only the upper-left 2x2 part, so translation and the w divide are ignored.
    /// </summary>
    public Float2 TransformDirection(Float2 direction) {
        return new Float2(values[0] * direction.X + values[3] * direction.Y, values[1] * direction.X + values[4] * direction.Y);
    }
}
