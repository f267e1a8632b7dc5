/*
 * Checks DRAROTEC.Mathematics.MatrixI. Modular inverses are checked by multiplying them back to
 * the identity. Determinants are checked on values large enough to need 64 bits. Parse is checked
 * on a single line and on line-per-row input, and a malformed input must leave the matrix
 * unchanged. A WriteV/ReadV file round trip is checked as well.
 */
using System.IO;
using DRAROTEC.Mathematics;
using Xunit;

namespace DRAROTEC.Mathematics.Tests
{
    public class MatrixITests
    {
        [Fact]
        public void ModularInverseTimesMatrixIsIdentity()
        {
            var m = new MatrixI(new[,] { { 6, 24, 1 }, { 13, 16, 10 }, { 20, 17, 15 } });
            // The inverse modulo 26 exists only when the determinant is coprime with 26. The
            // product, reduced modulo 26, must then be the identity.
            Assert.True(MatrixI.Equal(MatrixI.Identity(3), MatrixI.product_modulo(m.Inv(26), m, 26)));
        }

        [Fact]
        public void InverseAndDeterminantOfSmallAndSixteenBitMatrices()
        {
            var key = new MatrixI(new[,] { { 3, 3 }, { 2, 5 } });
            // The determinant is 3·5 − 3·2 = 9, which is coprime with 26, so the key can be
            // inverted.
            Assert.True(MatrixI.Equal(MatrixI.Identity(2), MatrixI.product_modulo(key.Inv(26), key, 26)));
            Assert.Equal(7L, new MatrixI(new[,] { { 7 } }).Determinant());

            var big = new MatrixI(new[,] { { 60000, 1, 0 }, { 0, 60001, 1 }, { 1, 0, 60015 } });
            // Expanding along the first row gives 60000·(60001·60015) + 1 = 216057600900001, far
            // past the int range.
            Assert.Equal(216057600900001L, big.Determinant());
            Assert.True(MatrixI.Equal(MatrixI.Identity(3), MatrixI.product_modulo(big.Inv(65521), big, 65521)));
        }

        [Fact]
        public void ParseReadsOneLineAsSquareAndLinesAsRows()
        {
            var square = new MatrixI();
            // Four values on one line are taken as a 2×2 square filled row by row.
            square.Parse("1 2 3 4");
            Assert.True(MatrixI.Equal(new MatrixI(new[,] { { 1, 2 }, { 3, 4 } }), square));

            var rows = new MatrixI();
            // Each line is a row. The trailing newline adds no row, and a negative value is
            // accepted.
            rows.Parse("1 2 3\n-4 5 6\n");
            Assert.True(MatrixI.Equal(new MatrixI(new[,] { { 1, 2, 3 }, { -4, 5, 6 } }), rows));
        }

        [Fact]
        public void ParseLeavesMatrixUnchangedOnBadLineWidthOrValueCount()
        {
            var m = new MatrixI(new[,] { { 7 } });
            // Rows of three and two values cannot form a matrix, so the previous 1×1 content is
            // kept.
            m.Parse("1 2 3\n4 5\n");
            Assert.True(MatrixI.Equal(new MatrixI(new[,] { { 7 } }), m));
            // Five values cannot fill rows of two, so the matrix is again left as it was.
            m.Parse("1 2\n3 4\n5");
            Assert.True(MatrixI.Equal(new MatrixI(new[,] { { 7 } }), m));
        }

        [Fact]
        public void WriteVReadVRoundTrip()
        {
            var m = new MatrixI(new[,] { { 1, 300 }, { 65535, 0 }, { 42, 7 } });
            string path = Path.GetTempFileName();
            m.WriteV(path);
            var back = new MatrixI();
            // ReadV is told the row count, 3. Values from 0 up to 65535 must come back unchanged.
            back.ReadV(path, 3);
            Assert.True(MatrixI.Equal(m, back));
        }
    }
}
