/*
 * Holds a 3x3 affine matrix in row-vector form: a point (x, y, 1) is multiplied on the left, so
 * translation sits in row 2 and scale on the diagonal. Identity, Translation and Scale build
 * matrices, and Multiply composes them. The Transform methods and the two mapping getters then
 * apply the result to points or to single axes.
 */
using System.Drawing;

public class AffineTransform {
    /// <summary>
    /// Jagged 3x3 array indexed [row][column]; each instance gets its own array from newMatrix.
    /// </summary>
    private double[][] mat;

    /// <summary>
    /// Leaves all nine entries zero, so every point maps to the origin until a factory or Multiply
    /// fills the matrix.
    /// </summary>
    public AffineTransform() {
        mat = newMatrix();
    }

    public static AffineTransform Identity() {
        var t = new AffineTransform();
        t.mat[0][0] = 1;
        t.mat[0][1] = 0;
        t.mat[0][2] = 0;
        t.mat[1][0] = 0;
        t.mat[1][1] = 1;
        t.mat[1][2] = 0;
        t.mat[2][0] = 0;
        t.mat[2][1] = 0;
        t.mat[2][2] = 1;
        return t;
    }

    public static AffineTransform Translation(double dx, double dy) {
        AffineTransform t = Identity();
        t.mat[2][0] = dx;
        t.mat[2][1] = dy;
        return t;
    }

    public static AffineTransform Scale(double dx, double dy) {
        AffineTransform t = Identity();
        t.mat[0][0] = dx;
        t.mat[1][1] = dy;
        return t;
    }

    /// <summary>
    /// Returns first times second; with row vectors this applies first, then second. Example:
    /// Multiply(Translation(10, 0), Scale(2, 2)) sends x = 5 to (5 + 10) * 2 = 30.
    /// </summary>
    public static AffineTransform Multiply(AffineTransform first, AffineTransform second) {
        var t = new AffineTransform();

        for (int i = 0; i < 3; i++) {
            for (int j = 0; j < 3; j++) {
                double sum = 0;
                for (int k = 0; k < 3; k++) {
                    sum += first.mat[i][k] * second.mat[k][j];
                }

                t.mat[i][j] = sum;
            }
        }

        return t;
    }

    public void TransformPoints(PointF[] points) {
        int n = points.Length;
        for (int i = 0; i < n; i++) {
            points[i] = TransformPoint(points[i]);
        }
    }

    /// <summary>
    /// Reads only the x scale and x translation, so it matches TransformPoint's x while mat[1][0]
    /// is zero, as in any product of Identity, Translation and Scale.
    /// </summary>
    public double TransformX(double x) {
        double sx = x*mat[0][0] + mat[2][0];
        return sx;
    }

    public double TransformY(double y) {
        double sy = y*mat[1][1] + mat[2][1];
        return sy;
    }

    public LinearFunction GetXMapping() {
        return new LinearFunction(mat[0][0], mat[2][0]);
    }

    public LinearFunction GetYMapping() {
        return new LinearFunction(mat[1][1], mat[2][1]);
    }

    public PointF TransformPoint(PointF p) {
        double x = (p.X)*mat[0][0] + (p.Y)*mat[1][0] + mat[2][0];
        double y = (p.X)*mat[0][1] + (p.Y)*mat[1][1] + mat[2][1];
        // Results are narrowed from double to float.
        return new PointF((float)x, (float)y);
    }

    private double[][] newMatrix() {
        var mat = new double[3][];
        for (int i = 0; i < 3; i++) {
            mat[i] = new double[3];
        }
        return mat;
    }
}
