using System;
using System.Drawing.Drawing2D;

#pragma warning disable IDE1006 // Naming Styles

/// <summary>
/// Represents a 3x3 matrix (the [M11, M12, M13..M33] elements of a geometric transformation matrix).
/// </summary>
internal sealed partial class Matrix3 : IEquatable<Matrix3> {
	private double m_m11;

	private double m_m12;

	private double m_m13;

	private double m_m21;

	private double m_m22;

	private double m_m23;

	private double m_m31;

	private double m_m32;

	private double m_m33;

	/// <summary>
	/// The array that contains the elements of this matrix.
	/// </summary>
	private double[] m_elements;

	/// <summary>
	/// Initializes a new instance of the Matrix3 class.
	/// </summary>
	/// <param name="M11"> The initial value for the M11 element of the new matrix. </param>
	/// <param name="M12"> The initial value for the M12 element of the new matrix. </param>
	/// <param name="M13"> The initial value for the M13 element of the new matrix. </param>
	/// <param name="M21"> The initial value for the M21 element of the new matrix. </param>
	/// <param name="M22"> The initial value for the M22 element of the new matrix. </param>
	/// <param name="M23"> The initial value for the M23 element of the new matrix. </param>
	/// <param name="M31"> The initial value for the M31 element of the new matrix. </param>
	/// <param name="M32"> The initial value for the M32 element of the new matrix. </param>
	/// <param name="M33"> The initial value for the M33 element of the new matrix. </param>
	public Matrix3(double M11, double M12, double M13, double M21, double M22, double M23, double M31,
						double M32, double M33) {
		m_m11 = M11;
		m_m12 = M12;
		m_m13 = M13;
		m_m21 = M21;
		m_m22 = M22;
		m_m23 = M23;
		m_m31 = M31;
		m_m32 = M32;
		m_m33 = M33;
		InitializeElements();
	}

	/// <summary>
	/// Initializes a new instance of the Matrix3 class as the identity matrix.
	/// </summary>
	public Matrix3() : this(1.0, 0.0, 0.0, 0.0, 1.0, 0.0, 0.0, 0.0, 1.0) {
	}

	/// <summary>
	/// Initializes the local m_elements array.
	/// </summary>
	private void InitializeElements() {
		// Rebuilds the cached row-major array from the fields; every method that writes a field
		// must call this afterwards, or ToArray, Add, Subtract and Transpose read stale values.
		m_elements = new double[9] { m_m11, m_m12, m_m13, m_m21, m_m22, m_m23, m_m31, m_m32, m_m33 };
	}

	/// <summary>
	/// Returns an array containing all the elements of the Matrix.
	/// </summary>
	/// <returns>
	/// An array of Double objects that represent all the elements of the Matrix. The first element is M11.
	/// </returns>
	public double[] ToArray() {
		// Returns the cached array itself, not a copy, so writes by the caller change what Add,
		// Subtract and Transpose see without changing the fields used by Multiply, Transform and
		// Equals.
		return m_elements;
	}

	/// <summary>
	/// Indicates whether this Matrix equals a default-constructed matrix.
	/// </summary>
	/// <returns> True if this Matrix equals a default-constructed matrix; otherwise, false. </returns>
	public bool IsZero() {
		// Compares against the parameterless constructor's result, so the answer depends on what
		// that constructor sets rather than on all elements being zero.
		return Equals(new Matrix3());
	}

	/// <summary>
	/// Indicates whether this Matrix can be inverted.
	/// </summary>
	/// <returns> True if the determinant of this Matrix is not 0; otherwise, false. </returns>
	public bool IsInvertible() {
		// Exact comparison with zero, so a nearly singular matrix still counts as invertible and
		// Invert will divide by a tiny determinant.
		return GetDeterminant() != 0.0;
	}

	/// <summary>
	/// Creates an exact copy of this Matrix.
	/// </summary>
	/// <returns> An exact copy of this Matrix. </returns>
	public Matrix3 Clone() {
		double m = this.m_m11;
		double m2 = m_m12;
		Matrix3 result = new Matrix3(m, m2, m_m13, m_m21, m_m22, m_m23, m_m31, m_m32, m_m33);
		return result;
	}

	/// <summary>
	/// Multiplies this matrix by the specified matrix, prepending it.
	/// </summary>
	/// <param name="a"> The matrix to use. </param>
	public void Multiply(Matrix3 a) {
		// Prepend puts the argument on the left: this becomes a × this.
		Multiply(a, MatrixOrder.Prepend);
	}

	/// <summary>
	/// Multiplies this matrix by the specified matrix in the specified order.
	/// </summary>
	/// <param name="a"> The matrix to use. </param>
	/// <param name="order"> The multiplication order. </param>
	public void Multiply(Matrix3 a, MatrixOrder order) {
		Matrix3 param1;
		Matrix3 param2;
		// Append computes this × a, and Prepend computes a × this; the product uses the
		// row-by-column rule with param1 on the left.
		if (order == MatrixOrder.Append) {
			param1 = this;
			param2 = a;
		} else {
			param1 = a;
			param2 = this;
		}
		// All nine products go into locals first because param1 or param2 is this, and writing a
		// field early would corrupt the later terms.
		double m = (param1.m_m11 * param2.m_m11) + (param1.m_m12 * param2.m_m21) + (param1.m_m13 * param2.m_m31);
		double m2 = (param1.m_m11 * param2.m_m12) + (param1.m_m12 * param2.m_m22) + (param1.m_m13 * param2.m_m32);
		double m3 = (param1.m_m11 * param2.m_m13) + (param1.m_m12 * param2.m_m23) + (param1.m_m13 * param2.m_m33);
		double m4 = (param1.m_m21 * param2.m_m11) + (param1.m_m22 * param2.m_m21) + (param1.m_m23 * param2.m_m31);
		double m5 = (param1.m_m21 * param2.m_m12) + (param1.m_m22 * param2.m_m22) + (param1.m_m23 * param2.m_m32);
		double m6 = (param1.m_m21 * param2.m_m13) + (param1.m_m22 * param2.m_m23) + (param1.m_m23 * param2.m_m33);
		double m7 = (param1.m_m31 * param2.m_m11) + (param1.m_m32 * param2.m_m21) + (param1.m_m33 * param2.m_m31);
		double m8 = (param1.m_m31 * param2.m_m12) + (param1.m_m32 * param2.m_m22) + (param1.m_m33 * param2.m_m32);
		double m9 = (param1.m_m31 * param2.m_m13) + (param1.m_m32 * param2.m_m23) + (param1.m_m33 * param2.m_m33);
		m_m11 = m;
		m_m12 = m2;
		m_m13 = m3;
		m_m21 = m4;
		m_m22 = m5;
		m_m23 = m6;
		m_m31 = m7;
		m_m32 = m8;
		m_m33 = m9;
		InitializeElements();
	}

	/// <summary>
	/// Applies this Matrix to the specified point.
	/// </summary>
	/// <param name="point"> The point to which to apply this Matrix. </param>
	/// <returns> The transformed point, in meters. </returns>
	public Vector32 Transform(Vector32 point) {
		// Treats the point as a row vector (p × M), so a translation or offset would belong in row
		// three. Each coordinate is converted to meters first, so the result is always in meters
		// whatever unit the input used.
		double num = (point.X().ToMeters().GetValue() * m_m11) + (point.Y().ToMeters().GetValue() * m_m21) +
					 (point.Z().ToMeters().GetValue() * m_m31);
		double num2 = (point.X().ToMeters().GetValue() * m_m12) + (point.Y().ToMeters().GetValue() * m_m22) +
					  (point.Z().ToMeters().GetValue() * m_m32);
		double num3 = (point.X().ToMeters().GetValue() * m_m13) + (point.Y().ToMeters().GetValue() * m_m23) +
					  (point.Z().ToMeters().GetValue() * m_m33);
		Vector32 result = new Vector32(new Altitude(num, DotSpatial.Positioning.DistanceUnit.Meters),
									   new Altitude(num2, DotSpatial.Positioning.DistanceUnit.Meters),
									   new Altitude(num3, DotSpatial.Positioning.DistanceUnit.Meters));
		return result;
	}

	/// <summary>
	/// Applies this Matrix to each of the specified points.
	/// </summary>
	/// <param name="points"> The array of points on which to apply this Matrix. </param>
	public void TransformAll(Vector32[] points) {
		// Overwrites the array in place; an empty array is left unchanged.
		int num = points.Length;
		int num2 = 0;
		while (num2 < num) {
			points[num2] = Transform(points[num2]);
			num2++;
		}
	}

	/// <summary>
	/// Inverts this matrix.
	/// </summary>
	public void Invert() {
		// Adjugate over determinant; for example, diag(2, 4, 5) has determinant 40 and inverts to
		// diag(0.5, 0.25, 0.2).
		double determinant = GetDeterminant();
		if (determinant != 0.0) {
			// The reciprocal is computed once and multiplied into each cofactor.
			double num = 1.0 / determinant;
			// All cofactors are computed from the old fields before any field is overwritten.
			double m = ((m_m22 * m_m33) - (m_m23 * m_m32)) * num;
			double m2 = ((m_m13 * m_m32) - (m_m12 * m_m33)) * num;
			double m3 = ((m_m12 * m_m23) - (m_m13 * m_m22)) * num;
			double m4 = ((m_m23 * m_m31) - (m_m21 * m_m33)) * num;
			double m5 = ((m_m11 * m_m33) - (m_m13 * m_m31)) * num;
			double m6 = ((m_m13 * m_m21) - (m_m11 * m_m23)) * num;
			double m7 = ((m_m21 * m_m32) - (m_m22 * m_m31)) * num;
			double m8 = ((m_m12 * m_m31) - (m_m11 * m_m32)) * num;
			double m9 = ((m_m11 * m_m22) - (m_m12 * m_m21)) * num;
			m_m11 = m;
			m_m12 = m2;
			m_m13 = m3;
			m_m21 = m4;
			m_m22 = m5;
			m_m23 = m6;
			m_m31 = m7;
			m_m32 = m8;
			m_m33 = m9;
			InitializeElements();
			return;
		}
		// A singular matrix leaves this instance unchanged and throws; call IsInvertible first to
		// avoid the exception.
		throw new ArgumentException("Geometry.Matrix_InvertNonInvertable");
	}

	/// <summary>
	/// Returns the determinant of this matrix.
	/// </summary>
	/// <returns> The determinant of this matrix. </returns>
	private double GetDeterminant() {
		double m = m_m11;
		double m2 = m_m22;
		double m3 = m_m33;
		// Cofactor expansion along the first row.
		return (m * ((m2 * m3) - (m_m23 * m_m32))) + (m_m12 * ((m_m23 * m_m31) - (m_m21 * m_m33))) +
			   (m_m13 * ((m_m21 * m_m32) - (m_m22 * m_m31)));
	}

	/// <summary>
	/// Sets this Matrix to the identity matrix.
	/// </summary>
	public void SetIdentity() {
		m_m11 = 1.0;
		m_m12 = 0.0;
		m_m13 = 0.0;
		m_m21 = 0.0;
		m_m22 = 1.0;
		m_m23 = 0.0;
		m_m31 = 0.0;
		m_m32 = 0.0;
		m_m33 = 1.0;
		InitializeElements();
	}

	/// <summary>
	/// Returns a string representation of this matrix.
	/// </summary>
	public override string ToString() {
		return string.Format("AffineMatrix: [{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}. {8}]", m_m11, m_m12, m_m13,
							 m_m21, m_m22, m_m23, m_m31, m_m32, m_m33);
	}

	/// <summary>
	/// Returns the hash code for this Matrix.
	/// </summary>
	/// <returns> An Int32 containing the hash code for this object. </returns>
	public override int GetHashCode() {
		// An XOR of the element hashes, so equal matrices hash equally, but swapping elements
		// gives the same hash.
		return m_m11.GetHashCode() ^ m_m12.GetHashCode() ^ m_m13.GetHashCode() ^ m_m21.GetHashCode() ^
			   m_m22.GetHashCode() ^ m_m23.GetHashCode() ^ m_m31.GetHashCode() ^ m_m32.GetHashCode() ^
			   m_m33.GetHashCode();
	}

	/// <summary>
	/// Returns wether or not the specified object is a Matrix and is equivalent to this
	/// Matrix.
	/// </summary>
	/// <returns>
	/// A Boolean indicating true if the specified object is a Matrix and is equivalent
	/// to this Matrix or false otherwise.
	/// </returns>
	public override bool Equals(Object obj) {
		if (obj is Matrix3) {
			return Equals((Matrix3)obj);
		}
		return false;
	}

	/// <summary>
	/// A utility method to create a new Identity matrix.
	/// </summary>
	/// <returns> An identity matrix. </returns>
	public static Matrix3 Identity() {
		return new Matrix3();
	}

	/// <summary>
	/// Returns the inverse of the specified matrix.
	/// </summary>
	/// <param name="matrix"> The source matrix. </param>
	/// <returns> An inverted copy of the source matrix. </returns>
	public static Matrix3 Inverse(Matrix3 matrix) {
		// Works on a clone, so the source is left untouched even when Invert throws.
		Matrix3 result = matrix.Clone();
		result.Invert();
		return result;
	}

	/// <summary>
	/// Creates a matrix with every element set to the specified value.
	/// </summary>
	/// <param name="d"> The value of every element. </param>
	/// <returns> A matrix whose elements all equal <b>d</b> . </returns>
	public static Matrix3 Scale(double d) {
		return new Matrix3(d, d, d, d, d, d, d, d, d);
	}

	/// <summary>
	/// Transforms the specified point by the specified matrix.
	/// </summary>
	/// <param name="matrix"> The matrix to apply. </param>
	/// <param name="point"> The point to transform. </param>
	/// <returns> The transformed point. </returns>
	public static Vector32 operator *(Matrix3 matrix, Vector32 point) {
		return matrix.Transform(point);
	}

	/// <summary>
	/// Multiplies two matrices.
	/// </summary>
	public static Matrix3 operator *(Matrix3 a, Matrix3 b) {
		// a × b is computed as Multiply(a, b), which prepends b to a copy of a, so the product is
		// b × a in row-vector terms.
		return Multiply(a, b);
	}

	/// <summary>
	/// Adds two matrices element by element.
	/// </summary>
	/// <param name="a"> The first matrix. </param>
	/// <param name="b"> The second matrix. </param>
	/// <returns> The sum of the matrices. </returns>
	public static Matrix3 operator +(Matrix3 a, Matrix3 b) {
		return Add(a, b);
	}

	/// <summary>
	/// Subtracts the second matrix from the first element by element.
	/// </summary>
	/// <param name="a"> The first matrix. </param>
	/// <param name="b"> The second matrix. </param>
	/// <returns> The resulting matrix. </returns>
	public static Matrix3 operator -(Matrix3 a, Matrix3 b) {
		return Subtract(a, b);
	}

	/// <summary>
	/// Multiplies a copy of the first matrix by the second matrix, prepending the second.
	/// </summary>
	/// <param name="a"> The first matrix. </param>
	/// <param name="b"> The second matrix. </param>
	/// <returns> The product of the two matrices. </returns>
	public static Matrix3 Multiply(Matrix3 a, Matrix3 b) {
		Matrix3 matrix = a.Clone();
		matrix.Multiply(b);
		return matrix;
	}

	/// <summary>
	/// Adds two matrices element by element.
	/// </summary>
	/// <param name="a"> The first matrix. </param>
	/// <param name="b"> The second matrix. </param>
	/// <returns> The sum of the matrices. </returns>
	public static Matrix3 Add(Matrix3 a, Matrix3 b) {
		double[] left = a.ToArray();
		double[] right = b.ToArray();
		Matrix3 result = new Matrix3(left[0] + right[0], left[1] + right[1], left[2] + right[2],
									 left[3] + right[3], left[4] + right[4], left[5] + right[5],
									 left[6] + right[6], left[7] + right[7], left[8] + right[8]);
		return result;
	}

	/// <summary>
	/// Subtracts the second matrix from the first element by element.
	/// </summary>
	/// <param name="a"> The first matrix. </param>
	/// <param name="b"> The second matrix. </param>
	/// <returns> The difference of the matrices. </returns>
	public static Matrix3 Subtract(Matrix3 a, Matrix3 b) {
		double[] left = a.ToArray();
		double[] right = b.ToArray();
		Matrix3 result = new Matrix3(left[0] - right[0], left[1] - right[1], left[2] - right[2],
									 left[3] - right[3], left[4] - right[4], left[5] - right[5],
									 left[6] - right[6], left[7] - right[7], left[8] - right[8]);
		return result;
	}

	/// <summary>
	/// Determines whether this Matrix is equivalent to the specified Matrix.
	/// </summary>
	/// <param name="obj"> The specified Matrix </param>
	/// <returns>
	/// A Boolean indicating true if this Matrix is equivalent to the specified Matrix
	/// or false otherwise.
	/// </returns>
	public bool Equals(Matrix3 obj) {
		return m_m11 == obj.m_m11 && m_m12 == obj.m_m12 && m_m13 == obj.m_m13 && m_m21 == obj.m_m21 &&
			   m_m22 == obj.m_m22 && m_m23 == obj.m_m23 && m_m31 == obj.m_m31 && m_m32 == obj.m_m32 &&
			   m_m33 == obj.m_m33;
	}

	/// <summary>
	/// Returns the transpose of the specified matrix.
	/// </summary>
	/// <param name="matrix"> The original matrix. </param>
	/// <returns> The transposed matrix. </returns>
	public static Matrix3 Transpose(Matrix3 matrix) {
		// Builds the new matrix with rows and columns swapped, so row-major index i·3+j is read as
		// j·3+i.
		Matrix3 result = new Matrix3(matrix.ToArray()[0], matrix.ToArray()[3], matrix.ToArray()[6],
									 matrix.ToArray()[1], matrix.ToArray()[4], matrix.ToArray()[7],
									 matrix.ToArray()[2], matrix.ToArray()[5], matrix.ToArray()[8]);
		return result;
	}
}
