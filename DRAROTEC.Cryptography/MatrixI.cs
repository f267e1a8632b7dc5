/*
 * Holds an integer matrix in a two-dimensional array and provides modular arithmetic on it:
 * products reduced by a modulus, determinants by cofactor expansion, and an inverse modulo a
 * number built from the adjugate and a searched modular inverse of the determinant. Matrices can
 * be filled from integer or byte arrays in row order (the "H" methods) or column order (the "V"
 * methods), parsed from whitespace-separated text, and written out as two bytes per element. Every
 * loading method replaces the backing array, so Rows and Columns follow whatever was loaded last.
 * Most operations read M directly and assume it has already been set by a constructor, Assign, a
 * Load method or a successful Parse.
 */
using System;

namespace DRAROTEC.Cryptography
{
    public class MatrixI
    {
        /// <summary>
        /// Backing storage; dimension 0 is rows and dimension 1 is columns. It is null after the
        /// parameterless constructor, and until it is set Rows, Columns and the indexer throw.
        /// </summary>
        private int[,] M;

        //constructor
        public MatrixI()
        {
            M = null;
        }

        //constructor
        public MatrixI(int rows, int columns)
        {
            // New cells start at zero, which product and product_modulo rely on as the starting
            // sum of each entry.
            M = new int[rows, columns];
        }

        //constructor
        public MatrixI(int[,] a)
        {
            Assign(a);
        }

        public int Rows => M.GetLength(0);

        public int Columns => M.GetLength(1);

        public static bool Equal(MatrixI A, MatrixI B)
        {
            // Matrices of different shape are never equal; otherwise cells are compared one by one
            // and the first difference ends the check.
            if (A.Rows != B.Rows || A.Columns != B.Columns)
            {
                return false;
            }

            for (int i = 0; i < A.Rows; i++)
            {
                for (int j = 0; j < A.Columns; j++)
                {
                    if (A[i, j] != B[i, j])
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public void Assign(int[,] a)
        {
            // Copies element by element into a new array, so later changes to the caller's array
            // do not reach this matrix.
            M = new int[a.GetLength(0), a.GetLength(1)];
            for (int i = 0; i < Rows; i++)
            {
                for (int j = 0; j < Columns; j++)
                {
                    M[i, j] = a[i, j];
                }
            }
        }

        public int this[int index1, int index2]
        {
            get => M[index1, index2];
            set => M[index1, index2] = value;
        }

        /// <summary>
        /// Treats the matrix as one sequence read column by column; in a 2x3 matrix index 3 gives r
        /// = 3 % 2 = 1 and c = 3 / 2 = 1.
        /// </summary>
        public int ElementV(int index)
        {
            //this is vertical
            int r = index % Rows;
            int c = index / Rows;

            return M[r, c];
        }

        /// <summary>
        /// Reads the sequence row by row instead; in the same 2x3 matrix index 3 gives r = 3 / 3 =
        /// 1 and c = 3 % 3 = 0.
        /// </summary>
        public int ElementH(int index)
        {
            //this is horizontal
            int r = index / Columns;
            int c = index % Columns;

            return M[r, c];
        }

        public MatrixI Traspose()
        {
            // The result has the dimensions swapped, so element (i, j) of this matrix lands at (j,
            // i).
            MatrixI transpose = new MatrixI(Columns, Rows);
            for (int i = 0; i < Rows; i++)
            {
                for (int j = 0; j < Columns; j++)
                {
                    transpose[j, i] = M[i, j];
                }
            }
            return transpose;
        }

        public static MatrixI product(MatrixI A, MatrixI B)
        {
            // Shapes that cannot be multiplied give null rather than an exception, so callers must
            // check the result.
            if (A.Columns != B.Rows)
            {
                return null;
            }

            MatrixI R = new MatrixI(A.Rows, B.Columns);

            for (int i = 0; i < A.Rows; i++)
            {
                for (int j = 0; j < B.Columns; j++)
                {
                    for (int k = 0; k < A.Columns; k++)
                    {
                        // Each entry accumulates the dot product of row i of A and column j of B,
                        // starting from the zeroed cell.
                        R[i, j] = R[i, j] + A[i, k] * B[k, j];
                    }
                }
            }
            return R;
        }

        public static MatrixI product_modulo(MatrixI A, MatrixI B, int modulo)
        {
            if (A.Columns != B.Rows)
            {
                return null;
            }

            MatrixI R = new MatrixI(A.Rows, B.Columns);

            long aux;

            for (int i = 0; i < A.Rows; i++)
            {
                for (int j = 0; j < B.Columns; j++)
                {
                    for (int k = 0; k < A.Columns; k++)
                    {
                        // The product is formed in long so two int factors cannot overflow before
                        // reduction, and the running sum is reduced at every step. With negative
                        // inputs C# % keeps the sign of the dividend, so entries may come out
                        // negative.
                        aux = ((long)A[i, k] * B[k, j]) % modulo;
                        R[i, j] = (R[i, j] + (int)aux) % modulo;
                    }
                }
            }
            return R;
        }

        /// <summary>
        /// Multiplies every element in place by scalar, reduces it, then shifts negative remainders
        /// up by modulo so each element ends in 0..modulo-1 for a positive modulo. Example: -5 with
        /// scalar 3 and modulo 26 gives -15 % 26 = -15, then -15 + 26 = 11.
        /// </summary>
        public void product_modulo(int scalar, int modulo)
        {
            for (int i = 0; i < Rows; i++)
            {
                for (int j = 0; j < Columns; j++)
                {
                    M[i, j] = (int)(((long)M[i, j] * scalar) % modulo);
                    if (M[i, j] < 0)
                    {
                        M[i, j] += modulo;
                    }
                }
            }
        }

        /// <summary>
        /// Expands along row 0: each element of the first row times the determinant of the
        /// submatrix without row 0 and that column, with alternating signs, recursing down to the
        /// 2x2 or 1x1 case. The shape is not checked, so callers pass square matrices. Example:
        /// rows (1 2 3), (0 1 4), (5 6 0) give 1*(0-24) - 2*(0-20) + 3*(0-5) = -24 + 40 - 15 = 1.
        /// </summary>
        public long Determinant()
        {
            long result = 0;
            MatrixI tempMatrix;
            int sign = 1;

            if (Rows == 1 && Columns == 1)
            {
                return M[0, 0];
            }

            if (Rows == 2 && Columns == 2)
            {
                return (long)M[0, 0] * M[1, 1] - (long)M[0, 1] * M[1, 0];
            }

            for (int i = 0; i < Columns; i++)
            {
                tempMatrix = AdjointMatrix(0, i);
                result += M[0, i] * tempMatrix.Determinant() * sign;
                sign *= -1;
            }

            return result;
        }

        /// <summary>
        /// Same expansion as Determinant(), carried out in double, which gives a wider range at the
        /// cost of exact integer precision for large values.
        /// </summary>
        public double DeterminantD()
        {
            double result = 0;
            MatrixI tempMatrix;
            double sign = 1;

            if (Rows == 1 && Columns == 1)
            {
                return M[0, 0];
            }

            if (Rows == 2 && Columns == 2)
            {
                return (double)M[0, 0] * M[1, 1] - (double)M[0, 1] * M[1, 0];
            }

            for (int i = 0; i < Columns; i++)
            {
                tempMatrix = AdjointMatrix(0, i);
                result += M[0, i] * tempMatrix.DeterminantD() * sign;
                sign *= -1;
            }

            return result;
        }

        /// <summary>
        /// Modular determinant used by Inv: every term and the running sum are reduced by modulo.
        /// Because C# % keeps the sign of the dividend, the result lies strictly between -modulo
        /// and modulo and can be negative, so callers move it into range as Inv does.
        /// </summary>
        public int Determinant(int modulo)
        {
            int result = 0;
            MatrixI tempMatrix;
            int sign = 1;

            if (Rows == 1 && Columns == 1)
            {
                return M[0, 0] % modulo;
            }

            if (Rows == 2 && Columns == 2)
            {
                // The two products are reduced separately before subtracting; for modulo 26 and
                // rows (3 5), (2 9) this returns 27 % 26 - 10 % 26 = 1 - 10 = -9.
                return (int)(((long)M[0, 0] * M[1, 1]) % modulo) - (int)(((long)M[0, 1] * M[1, 0]) % modulo);
            }

            for (int i = 0; i < Columns; i++)
            {
                tempMatrix = AdjointMatrix(0, i);
                result += (int)((long)M[0, i] * tempMatrix.Determinant(modulo) * sign % modulo);
                result %= modulo;
                sign *= -1;
            }

            return result;
        }

        /// <summary>
        /// Returns a copy without row r and column c, or null when the matrix is smaller than 2x2.
        /// tr and tc walk the result in row order, moving to the next row whenever tc reaches the
        /// result's column count.
        /// </summary>
        public MatrixI AdjointMatrix(int r, int c)
        {
            if (Rows < 2 || Columns < 2)
            {
                return null;
            }

            MatrixI result = new MatrixI(Rows - 1, Columns - 1);
            int tr = 0;
            int tc = 0;

            for (int i = 0; i < Rows; i++)
            {
                if (i != r)
                {
                    for (int j = 0; j < Columns; j++)
                    {
                        if (j != c)
                        {
                            result[tr, tc] = M[i, j];
                            tc++;
                            if (tc >= result.Columns)
                            {
                                tc = 0;
                                tr++;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Computes the inverse modulo modulo as the adjugate scaled by the modular inverse of the
        /// determinant. Each cofactor is the signed modular determinant of the submatrix without
        /// row i and column j, moved into 0..modulo-1, and transposing the cofactor matrix gives
        /// the adjugate. AdjointMatrix returns null for a 1x1 matrix, so the matrix must be at
        /// least 2x2.
        /// </summary>
        public MatrixI Inv(int modulo)
        {
            MatrixI tempMatrix = new MatrixI(Rows, Columns);
            int sign = 1, det, inv;
            for (int i = 0; i < Rows; i++)
            {
                for (int j = 0; j < Columns; j++)
                {
                    MatrixI auxMatrix = AdjointMatrix(i, j);
                    // The cofactor sign follows the parity of i + j: an odd sum gives -1, an even
                    // one +1.
                    if (((i + j) & 1) == 1)
                    {
                        sign = -1;
                    }
                    else
                    {
                        sign = 1;
                    }

                    tempMatrix[i, j] = auxMatrix.Determinant(modulo) * sign;

                    if (tempMatrix[i, j] < 0)
                    {
                        tempMatrix[i, j] += modulo;
                    }
                }
            }

            tempMatrix = tempMatrix.Traspose();

            det = Determinant(modulo);
            // Determinant(modulo) may be negative, so it is moved into 0..modulo-1 before
            // searching for its inverse.
            if (det < 0)
            {
                det += modulo;
            }

            // Linear search for inv with det * inv % modulo == 1; for det 3 and modulo 26 it stops
            // at 9, since 27 % 26 = 1. If no such value exists, the loop ends with inv equal to
            // modulo and the scaling below turns every element into 0.
            for (inv = 1; inv < modulo; inv++)
            {
                if ((((long)det * inv) % modulo) == 1)
                {
                    break;
                }
            }

            // Scales the adjugate in place by inv, leaving every entry in 0..modulo-1.
            tempMatrix.product_modulo(inv, modulo);

            return tempMatrix;
        }

        /// <summary>
        /// Converts the bytes to integers with Common.Sys.Convert.ToIntArray using nBytes, then
        /// lays the values out column by column into the given number of rows.
        /// </summary>
        public void LoadV(byte[] value, int nBytes, int rows)
        {
            int[] array = Common.Sys.Convert.ToIntArray(value, nBytes);
            LoadV(array, rows);
        }

        public void LoadH(byte[] value, int nBytes, int columns)
        {
            int[] array = Common.Sys.Convert.ToIntArray(value, nBytes);
            LoadH(array, columns);
        }

        public void Load(byte[] value, int nBytes)
        {
            int[] array = Common.Sys.Convert.ToIntArray(value, nBytes);
            Load(array);
        }

        /// <summary>
        /// Allocates a fresh rows x columns array and copies values in column order when vertical,
        /// otherwise in row order. Copying stops at whichever runs out first, the array or the
        /// cells, so surplus values are dropped and unfilled cells stay 0.
        /// </summary>
        private void Load(int[] array, int rows, int columns, bool vertical)
        {
            int r = 0, c = 0;

            M = new int[rows, columns];
            for (int i = 0; i < array.Length && i < rows * columns; i++)
            {
                M[r, c] = array[i];
                if (vertical)
                {
                    r++;
                    if (r >= rows)
                    {
                        r = 0;
                        c++;
                    }
                }
                else
                {
                    c++;
                    if (c >= columns)
                    {
                        c = 0;
                        r++;
                    }
                }
            }
        }

        public void LoadV(int[] array, int rows)
        {
            // Columns is the rounded-up quotient: 7 values in 3 rows give 7 / 3 = 2, and since 6 <
            // 7 it becomes 3, leaving the last column with one value and two zeros. rows must be
            // non-zero or the division throws.
            int columns = array.Length / rows;
            if ((rows * columns) < array.Length) //the array has not a multiple of rows
            {
                columns++;
            }

            Load(array, rows, columns, true);
        }

        public void LoadH(int[] array, int columns)
        {
            // Same rounding for rows: 5 values in 2 columns give 2, raised to 3 rows, with the
            // last cell left at zero.
            int rows = array.Length / columns;
            if ((rows * columns) < array.Length) //the array has not a multiple of columns
            {
                rows++;
            }

            Load(array, rows, columns, false);
        }

        public void Load(int[] array)
        {
            // Only a positive size from Mathematics.Utils.IsSqrtInteger leads to a size x size
            // matrix filled in row order; any other result returns without touching M.
            int size = Mathematics.Utils.IsSqrtInteger(array.Length);

            int rows, columns;

            if (size > 0)
            {
                rows = size;
                columns = size;
            }
            else
            {
                return;
            }

            Load(array, rows, columns, false);
        }

        public void ReadV(string path, int rows)
        {
            System.IO.FileStream fs;
            byte[] buffer;
            int size;

            // Reads the whole file into one buffer; the 2 passed to LoadV matches the two bytes
            // per element that Write and ToByteArray produce.
            fs = System.IO.File.Open(path, System.IO.FileMode.Open);
            size = (int)fs.Length;
            buffer = new byte[size];
            fs.Read(buffer, 0, size);

            fs.Close();

            LoadV(buffer, 2, rows);
        }

        public void ReadH(string path, int columns)
        {
            System.IO.FileStream fs;
            byte[] buffer;
            int size;

            // Same as ReadV, but the values are laid out row by row into the given number of
            // columns.
            fs = System.IO.File.Open(path, System.IO.FileMode.Open);
            size = (int)fs.Length;
            buffer = new byte[size];
            fs.Read(buffer, 0, size);

            fs.Close();

            LoadH(buffer, 2, columns);
        }

        public void WriteH(string path)
        {
            Write(path, false);
        }

        public void WriteV(string path)
        {
            Write(path, true);
        }

        /// <summary>
        /// Writes each element through an unchecked UInt16 cast and BitConverter, two bytes in the
        /// machine's byte order, column by column when vertical and row by row otherwise. Values
        /// outside 0..65535 keep only their low 16 bits, and FileMode.Create replaces any existing
        /// file.
        /// </summary>
        public void Write(string path, bool vertical)
        {
            System.IO.FileStream fs;

            fs = System.IO.File.Open(path, System.IO.FileMode.Create);

            if (vertical)
            {
                for (int j = 0; j < Columns; j++) //columns
                {
                    for (int i = 0; i < Rows; i++) //rows
                    {
                        fs.Write(BitConverter.GetBytes((UInt16)M[i, j]), 0, 2);
                    }
                }
            }
            else
            {
                for (int i = 0; i < Rows; i++)
                {
                    for (int j = 0; j < Columns; j++)
                    {
                        fs.Write(BitConverter.GetBytes((UInt16)M[i, j]), 0, 2);
                    }
                }
            }

            fs.Close();
        }

        /// <summary>
        /// Produces space-separated rows each ending in "\r\n", a layout that Parse reads back into
        /// the same shape.
        /// </summary>
        public override string ToString()
        {
            string result = "";

            for (int i = 0; i < Rows; i++)
            {
                for (int j = 0; j < Columns; j++)
                {
                    if (j != 0)
                    {
                        result += " ";
                    }
                    result += M[i, j];
                }
                result += "\r\n";
            }

            return result;
        }

        public byte[] ToByteArray()
        {
            return ToByteArrayH();
        }

        public byte[] ToByteArrayV()
        {
            return ToByteArray(true);
        }

        public byte[] ToByteArrayH()
        {
            return ToByteArray(false);
        }

        /// <summary>
        /// Same two-byte layout as Write, but System.Convert.ToUInt16 is checked, so a negative
        /// element or one above 65535 throws OverflowException instead of being truncated. The
        /// result holds Rows * Columns * 2 bytes.
        /// </summary>
        public byte[] ToByteArray(bool vertical)
        {
            byte[] result = new byte[Rows * Columns * 2];
            byte[] values;

            int i;

            if (vertical)
            {
                for (int j = 0, count = 0; j < Columns; j++)
                {
                    for (i = 0; i < Rows; i++)
                    {
                        values = BitConverter.GetBytes(System.Convert.ToUInt16(M[i, j]));
                        for (int k = 0; k < values.Length; k++)
                        {
                            result[count] = values[k];
                            count++;
                        }
                    }
                }
            }
            else
            {
                int count = 0;
                for (i = 0; i < Rows; i++)
                {
                    for (int j = 0; j < Columns; j++)
                    {
                        values = BitConverter.GetBytes(System.Convert.ToUInt16(M[i, j]));
                        for (int k = 0; k < values.Length; k++)
                        {
                            result[count] = values[k];
                            count++;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Reads a matrix from text with a three-state scanner: 0 between numbers on a line, 1
        /// inside a number, 2 after a line break. Spaces and tabs separate numbers, '\r' or '\n'
        /// ends a line, and the first line's count of numbers fixes the column count that every
        /// later line must match. Any mismatch returns early and leaves M unchanged.
        /// </summary>
        public void Parse(string text)
        {
            int state = 0;

            char currentChar;
            char[] chars = text.ToCharArray();
            string tempNumber = "";

            int cFinds = 0;
            int numPerLine = 0;

            int commonNumPerLine = 0;
            //the buffer for the values, at most one number every two characters
            int[] buff = new int[chars.Length / 2 + 1];
            for (int i = 0; i < chars.Length; i++)
            {
                currentChar = chars[i];
                if (state == 0) //state read integer
                {
                    if (currentChar == ' ' || currentChar == '\t')
                    {
                        continue;
                    }
                    if (currentChar == '\r' || currentChar == '\n')
                    {
                        if (commonNumPerLine == 0)
                        {
                            commonNumPerLine = numPerLine;
                        }
                        else
                        {
                            if (numPerLine != commonNumPerLine)
                            {
                                return; //invalid
                            }
                        }
                        numPerLine = 0;
                        state = 2;

                        continue;
                    }
                    // A sign or digit starts a number; any other character between numbers is
                    // skipped.
                    if (currentChar == '-' || currentChar == '+' || (currentChar >= '0' && currentChar <= '9'))
                    {
                        tempNumber = "";
                        tempNumber += currentChar;

                        state = 1;
                    }
                    else
                    {
                        continue;
                    }
                }
                else if (state == 1)
                {
                    if (currentChar == ' ' || currentChar == '\t')
                    {
                        buff[cFinds] = Convert.ToInt32(tempNumber);
                        state = 0;
                        numPerLine++;
                        cFinds++;
                        continue;
                    }
                    if (currentChar == '\r' || currentChar == '\n')
                    {
                        buff[cFinds] = Convert.ToInt32(tempNumber);
                        state = 2;
                        numPerLine++;
                        cFinds++;
                        if (commonNumPerLine == 0)
                        {
                            commonNumPerLine = numPerLine;
                        }
                        else
                        {
                            if (numPerLine != commonNumPerLine)
                            {
                                return; //invalid
                            }
                        }
                        numPerLine = 0;

                        continue;
                    }
                    // Inside a number, other non-digit characters, including a second sign, are
                    // dropped, so "1a2" reads as 12.
                    if (currentChar < '0' || currentChar > '9')
                    {
                        continue; //ignore letter
                    }

                    tempNumber += currentChar;
                }
                else if (state == 2)
                {
                    if (currentChar == ' ' || currentChar == '\t')
                    {
                        state = 0;
                        continue;
                    }
                    // Further line-break characters, such as the '\n' of "\r\n" or a blank line,
                    // are skipped without counting as a line.
                    if (currentChar == '\r' || currentChar == '\n')
                    {
                        continue;
                    }
                    if (currentChar == '-' || currentChar == '+' || (currentChar >= '0' && currentChar <= '9'))
                    {
                        tempNumber = "";
                        tempNumber += currentChar;

                        state = 1;
                    }
                }
            }

            // Text that ends inside a number still contributes that final number to the last line.
            if (state == 1) //last number
            {
                buff[cFinds] = Convert.ToInt32(tempNumber);
                numPerLine++;
                cFinds++;
            }

            if (commonNumPerLine != 0 && numPerLine != 0 && numPerLine != commonNumPerLine)
            {
                return; //invalid last line
            }

            // With no line break ever seen, the values go to Load(int[]), which needs a square
            // count: "1 2 3 4" gives a 2x2 matrix, while "1 2 3 4\r\n" sets the column count to 4
            // and gives 1x4.
            if (commonNumPerLine == 0) //commonNumPerLine == 0 means only one line
            {
                Array.Resize(ref buff, cFinds);
                Load(buff); //autodetect
                return;
            }

            if ((cFinds % commonNumPerLine) != 0)
            {
                return; //this is a bad parsed matrix
            }
            // Rows follow from the total count: "1 2\r\n3 4" finds 4 values with 2 per line,
            // giving a 2x2 matrix filled row by row.
            Load(buff, cFinds / commonNumPerLine, commonNumPerLine, false);
        }

        //Indentity matrix
        public static MatrixI Identity(int k)
        {
            // Off-diagonal cells keep the zero default of the new array, so only the diagonal
            // needs setting.
            MatrixI result = new MatrixI(k, k);
            for (int i = 0; i < k; i++)
            {
                result[i, i] = 1;
            }

            return result;
        }
    }
}
