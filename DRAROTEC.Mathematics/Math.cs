using System;
using System.Text;
using DRAROTEC.Common.Sys;

namespace DRAROTEC.Mathematics
{
    public class Utils
    {
        /// <summary>
        /// Получение случайного числа от 0 до iMaxVal
        /// </summary>
        /// <param name="iMaxVal">Максимальное значение случайного числа</param>
        /// <returns>Возвращается число от 0 до iMaxVal</returns>
        public static int GetRandomVal(int iMaxVal)
        {
            // The value is divided by 10 until it is no greater than iMaxVal. Example: 1234567
            // with iMaxVal 500 becomes 123.
            int iVal = new Random().Next();
            while (iVal > iMaxVal)
            {
                iVal = iVal / 10;
            }
            return iVal;
        }


        /// <summary>
        /// Вычисляет целочисленный корень из числа d.
        /// Если корень не целочисленный, то возвращается 0.
        /// </summary>
        public static int IsSqrtInteger(double d)
        {
            // The root is truncated and checked by squaring it back. 0 is returned both for
            // non-squares and for d = 0, so callers cannot tell these apart.
            int sq = (int)Math.Sqrt(d);
            if (sq * sq == d)
            {
                return sq;
            }
            return 0;
        }
    }


    /// <summary>
    /// Матрицы с целыми числами.
    /// Для индексации используется M[r,c]
    /// </summary>
    public class MatrixI
    {
        /// <summary>
        /// Матрица
        /// </summary>
        int[,] M;

        /// <summary>
        /// Создаёт пустую матрицу
        /// </summary>
        public MatrixI()
        {
            // Rows and Columns need M, so they can only be used after Assign or a Load.
            this.M = null;
        }

        /// <summary>
        /// Создаёт матрицу с данным числом строк и столбцов
        /// </summary>
        /// <param name="rows">Кол-во строк</param>
        /// <param name="columns">Кол-во столбцов</param>
        public MatrixI(int rows, int columns)
        {
            this.M = new int[rows, columns];
        }

        /// <summary>
        /// Создаёт копию матрицы с данными значениями
        /// </summary>
        public MatrixI(int[,] a)
        {
            Assign(a);
        }

        /// <summary>
        /// Число строк в матрице
        /// </summary>
        public int Rows
        {
            get { return M.GetLength(0); }
        }

        /// <summary>
        /// Число столбцов в матрице
        /// </summary>
        public int Columns
        {
            get { return M.GetLength(1); }
        }

        /// <summary>
        /// Проверяет равны ли две матрицы. Матрицы равны, если имеют одинаково кол-во строк и столбцов и при этом равны их значения ячеек
        /// </summary>
        public static bool Equal(MatrixI A, MatrixI B)
        {
            // Dimensions are compared first, so the cell loop never indexes outside B.
            if (A.Rows != B.Rows || A.Columns != B.Columns) return false;
            for (int r = 0; r < A.Rows; r++)
            {
                for (int c = 0; c < A.Columns; c++)
                {
                    if (A[r, c] != B[r, c]) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Создает копию матрицы с данными значениями
        /// </summary>
        /// <param name="a">Матрица со значениями</param>
        public void Assign(int[,] a)
        {
            // Copies element by element into a new array, so later changes to a do not reach this
            // matrix.
            M = new int[a.GetLength(0), a.GetLength(1)];
            for (int r = 0; r < Rows; r++)
            {
                for (int c = 0; c < Columns; c++)
                {
                    M[r, c] = a[r, c];
                }
            }
        }

        /// <summary>
        /// Для удобного доступа к ячейкам матрицы
        /// </summary>
        /// <param name="index1">Строка</param>
        /// <param name="index2">Столбец</param>
        /// <returns>Возвращает значение ячейки выбранной строки и столбца</returns>
        public int this[int index1, int index2]
        {
            get
            {
                return M[index1, index2];
            }
            set
            {
                M[index1, index2] = value;
            }
        }

        /// <summary>
        /// Возвращает элемент, если программист рассматривает массив как вертикальный вектор
        /// </summary>
        /// <param name="index">Данный элемент является элементом вертикального вектора</param>
        /// <returns>Возвращает значение ячейки</returns>
        public int ElementV(int index)
        {
            // Column-major order. With 3 rows, index 5 gives r = 2 and c = 1.
            int r = index % Rows;
            int c = index / Rows;
            return M[r, c];
        }

        /// <summary>
        /// Возвращает элемент, если программист рассматривает массив как горизонтальный вектор
        /// </summary>
        /// <param name="index">Данный элемент является элементом горизонтального вектора</param>
        /// <returns>Возвращает значение ячейки</returns>
        public int ElementH(int index)
        {
            // Row-major order. With 3 columns, index 5 gives r = 1 and c = 2.
            int r = index / Columns;
            int c = index % Columns;
            return M[r, c];
        }

        /// <summary>
        /// Транспонирование матрицы
        /// </summary>
        /// <returns>Возвращает транспонированную матрицу</returns>
        public MatrixI Traspose()
        {
            MatrixI R = new MatrixI(Columns, Rows);
            for (int r = 0; r < Rows; r++)
            {
                for (int c = 0; c < Columns; c++)
                {
                    R[c, r] = M[r, c];
                }
            }
            return R;
        }

        /// <summary>
        /// Перемножает две матрицы
        /// </summary>
        /// <param name="A">Первая матрица</param>
        /// <param name="B">Вторая матрица</param>
        /// <returns>Возвращает матрицу, полученную от перемножения двух заданных матриц</returns>
        public static MatrixI product(MatrixI A, MatrixI B)
        {
            // Returns null when the column count of A differs from the row count of B.
            if (A.Columns != B.Rows) return null;
            MatrixI C = new MatrixI(A.Rows, B.Columns);
            for (int r = 0; r < A.Rows; r++)
            {
                for (int c = 0; c < B.Columns; c++)
                {
                    for (int i = 0; i < A.Columns; i++)
                    {
                        // The sum is accumulated in int. C starts at zero because new arrays are
                        // zero-filled.
                        C[r, c] += A[r, i] * B[i, c];
                    }
                }
            }
            return C;
        }

        /// <summary>
        /// Перемножает две матрицы по модулю.
        /// </summary>
        /// <param name="A">Первая матрица</param>
        /// <param name="B">Вторая матрица</param>
        /// <param name="modulo">Модуль</param>
        /// <returns>Возвращает матрицу, полученную от перемножения двух заданных матриц по модулю</returns>
        public static MatrixI product_modulo(MatrixI A, MatrixI B, int modulo)
        {
            // Returns null on a size mismatch, as product does.
            if (A.Columns != B.Rows) return null;
            MatrixI C = new MatrixI(A.Rows, B.Columns);
            {
                long x;
                for (int r = 0; r < A.Rows; r++)
                {
                    for (int c = 0; c < B.Columns; c++)
                    {
                        for (int i = 0; i < A.Columns; i++)
                        {
                            // The product is widened to long before multiplying, so two large ints
                            // do not overflow. x lies strictly between -modulo and modulo.
                            x = ((long)A[r, i] * B[i, c]) % modulo;
                            C[r, c] = (int)(C[r, c] + x) % modulo;
                        }
                    }
                }
            }
            return C;
        }

        public void product_modulo(int scalar, int modulo)
        {
            for (int r = 0; r < Rows; r++)
            {
                for (int c = 0; c < Columns; c++)
                {
                    // The multiplication is done in long. % keeps the sign of the left operand, so
                    // a negative remainder is shifted by modulo. Every cell ends in 0..modulo-1.
                    M[r, c] = (int)((long)M[r, c] * scalar % modulo);
                    if (M[r, c] < 0)
                    {
                        M[r, c] += modulo;
                    }
                }
            }
        }

        /// <summary>
        /// Подсчет определителя матрицы
        /// </summary>
        /// <returns>Возвращает определитель матрицы</returns>
        public long Determinant()
        {
            long det = 0;
            MatrixI a;
            int sign = 1;
            if (Rows == 1 && Columns == 1) return M[0, 0];
            if (Rows == 2 && Columns == 2)
            {
                // Base case ad - bc. The products are computed in long, so 16-bit values do not
                // overflow.
                return (long)M[0, 0] * M[1, 1] - (long)M[0, 1] * M[1, 0];
            }
            for (int c = 0; c < Columns; c++)
            {
                a = AdjointMatrix(0, c);
                det = det + M[0, c] * a.Determinant() * sign;
                sign *= -1;
            }
            return det;
        }

        /// <summary>
        /// Работает также как и <see cref="Determinant()"/>, но возвращает <b>double</b>
        /// </summary>
        /// <returns>Возвращает определитель матрицы</returns>
        public double DeterminantD()
        {
            double det = 0;
            MatrixI a;
            double sign = 1;
            if (Rows == 1 && Columns == 1) return M[0, 0];
            if (Rows == 2 && Columns == 2)
            {
                return (double)M[0, 0] * M[1, 1] - (double)M[0, 1] * M[1, 0];
            }
            for (int c = 0; c < Columns; c++)
            {
                a = AdjointMatrix(0, c);
                det = det + M[0, c] * a.DeterminantD() * sign;
                sign *= -1;
            }
            return det;
        }

        /// <summary>
        /// Подсчет определителя матрицы по модулю
        /// </summary>
        /// <param name="modulo">Модуль</param>
        /// <returns>Возвращает определитель матрицы по модулю</returns>
        public int Determinant(int modulo)
        {
            int det = 0;
            MatrixI a;
            int sign = 1;
            if (Rows == 1 && Columns == 1) return M[0, 0] % modulo;
            if (Rows == 2 && Columns == 2)
            {
                // The result can be negative, since % in C# keeps the sign of the left operand.
                // Callers such as Inv add modulo to negative values.
                return (int)((long)M[0, 0] * M[1, 1] % modulo) - (int)((long)M[0, 1] * M[1, 0] % modulo);
            }
            for (int c = 0; c < Columns; c++)
            {
                a = AdjointMatrix(0, c);
                det = det + (int)((long)M[0, c] * a.Determinant(modulo) * sign % modulo);
                det = det % modulo;
                sign *= -1;
            }
            return det;
        }

        /// <summary>
        /// Вычисление присоединенной матрицы
        /// </summary>
        /// <param name="r">Номер неиспользуемой строки</param>
        /// <param name="c">Номер неиспользуемого столбца</param>
        /// <returns>Возвращает матрицу присоединенную матрицу, вычисленную в результате обработки входящих аргументов функции</returns>
        public MatrixI AdjointMatrix(int r, int c)
        {
            // Returns null when either side is less than 2, which has no minor. A 2x2 matrix gives
            // 1x1 minors, whose determinant is their only cell.
            if (Rows < 2 || Columns < 2) return null;
            MatrixI B = new MatrixI(Rows - 1, Columns - 1);
            int i = 0;
            int j = 0;
            for (int r1 = 0; r1 < Rows; r1++)
            {
                if (r1 != r)
                {
                    for (int c1 = 0; c1 < Columns; c1++)
                    {
                        if (c1 != c)
                        {
                            B[i, j] = M[r1, c1];
                            j++;
                            if (j >= B.Columns)
                            {
                                j = 0;
                                i++;
                            }
                        }
                    }
                }
            }
            return B;
        }

        /// <summary>
        /// Вычисление обратной матрицы по модулю.
        /// </summary>
        /// <param name="modulo">Модуль</param>
        /// <returns>Возвращает обратную матрицу по модулю</returns>
        public MatrixI Inv(int modulo)
        {
            MatrixI R = new MatrixI(Rows, Columns);
            int sign = 1;
            int det, inv;
            for (int r = 0; r < Rows; r++)
            {
                for (int c = 0; c < Columns; c++)
                {
                    MatrixI adj = AdjointMatrix(r, c);
                    // Cofactor sign follows the checkerboard pattern: + when r + c is even, - when
                    // it is odd.
                    if ((((r + c) & 1) == 1))
                    {
                        sign = -1;
                    }
                    else
                    {
                        sign = 1;
                    }
                    R[r, c] = adj.Determinant(modulo) * sign;

                    if (R[r, c] < 0) R[r, c] += modulo;
                }
            }
            // Transposing the cofactor matrix gives the adjugate. The inverse is the adjugate
            // times the inverse of the determinant.
            R = R.Traspose();
            det = Determinant(modulo);
            // Brings det into 0..modulo-1 before the search below, which compares its products
            // with 1.
            if (det < 0)
                det += modulo;
            // Linear search for the multiplicative inverse of det. Example: det 3 with modulo 7
            // gives inv 5, since 3 * 5 = 15 and 15 % 7 = 1. If no value matches, the loop ends
            // with inv equal to modulo.
            inv = 1;
            for (; inv < modulo; inv++)
            {
                if (((long)det * inv % modulo) == 1)
                {
                    break;
                }
            }
            R.product_modulo(inv, modulo);
            return R;
        }

        public void LoadV(byte[] value, int nBytes, int rows)
        {
            int[] arr = DRAROTEC.Common.Sys.Convert.ToIntArray(value, nBytes);
            LoadV(arr, rows);
        }
        public void LoadH(byte[] value, int nBytes, int columns)
        {
            int[] arr = DRAROTEC.Common.Sys.Convert.ToIntArray(value, nBytes);
            LoadH(arr, columns);
        }

        public void Load(byte[] value, int nBytes)
        {
            int[] arr = DRAROTEC.Common.Sys.Convert.ToIntArray(value, nBytes);
            Load(arr);
        }

        private void Load(int[] array, int rows, int columns, bool vertical)
        {
            int r = 0;
            int c = 0;
            // The previous contents are replaced, even when the array is empty.
            M = new int[rows, columns];
            // Stops at whichever is shorter, the array or the matrix. Cells with no value keep the
            // default 0, and extra values are ignored.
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
            // Ceiling division. 7 values with 3 rows give 3 columns, and the cells after the last
            // value stay 0.
            int columns = array.Length / rows;
            if ((rows * columns) < array.Length)
            {
                columns++;
            }
            Load(array, rows, columns, true);
        }
        public void LoadH(int[] array, int columns)
        {
            // Ceiling division. 7 values with 3 columns give 3 rows, and the trailing cells stay
            // 0.
            int rows = array.Length / columns;
            if ((rows * columns) < array.Length)
            {
                rows++;
            }
            Load(array, rows, columns, false);
        }

        public void Load(int[] array)
        {
            // Only lengths that are perfect squares are accepted. 9 values give a 3x3 matrix. For
            // any other length, including 0, the matrix is left unchanged.
            int sz = Utils.IsSqrtInteger(array.Length);
            int rows;
            int columns; //Если сизе > 0 тогда матрица квадратная
            if (sz > 0)
            {
                rows = sz;
                columns = sz;
            }
            else return;
            Load(array, rows, columns, false);
        }

        public void ReadV(string path, int rows)
        {
            //Чтение двухбайтовых величин
            System.IO.FileStream file = System.IO.File.Open(path, System.IO.FileMode.Open);
            // Reads the whole file into memory. Every two bytes form one value, converted with
            // nBytes = 2.
            byte[] bytes = new byte[file.Length];
            file.Read(bytes, 0, (int)file.Length);
            file.Close();
            // Values are taken in column order, filling each column top to bottom.
            LoadV(bytes, 2, rows);
        }

        public void ReadH(string path, int columns)
        {
            //Чтение двухбайтовых величин
            System.IO.FileStream file = System.IO.File.Open(path, System.IO.FileMode.Open);
            byte[] bytes = new byte[file.Length];
            file.Read(bytes, 0, (int)file.Length);
            file.Close();
            // Values are taken in row order, filling each row left to right.
            LoadH(bytes, 2, columns);
        }

        public void WriteH(string path)
        {
            Write(path, false);
        }

        public void WriteV(string path)
        {
            Write(path, true);
        }

        public void Write(string path, bool vertical)
        {
            System.IO.FileStream file = System.IO.File.Open(path, System.IO.FileMode.Create);
            // Column order writes each column top to bottom. Row order writes each row left to
            // right.
            if (vertical)
            {
                for (int c = 0; c < Columns; c++)
                {
                    for (int r = 0; r < Rows; r++)
                    {
                        // Each cell is cast to ushort and written as 2 bytes in the byte order
                        // BitConverter uses on this platform. Only the low 16 bits are kept.
                        file.Write(BitConverter.GetBytes((ushort)M[r, c]), 0, 2);
                    }
                }
            }
            else
            {
                for (int r = 0; r < Rows; r++)
                {
                    for (int c = 0; c < Columns; c++)
                    {
                        file.Write(BitConverter.GetBytes((ushort)M[r, c]), 0, 2);
                    }
                }
            }
            file.Close();
        }

        /// <summary>
        /// Перевод матрицы в строку
        /// </summary>
        /// <returns>
        /// Возвращается строка с данными из матрицы
        /// </returns>
        public override string ToString()
        {
            string str = "";
            for (int r = 0; r < Rows; r++)
            {
                for (int c = 0; c < Columns; c++)
                {
                    // Values are separated by one space and each row ends with CRLF, so a 2x2
                    // matrix prints as "1 2\r\n3 4\r\n".
                    if (c != 0) str += " ";
                    str += M[r, c].ToString();
                }
                str += "\r\n";
            }
            return str;
        }

        public byte[] ToByteArray()
        {
            // Defaults to row order.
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

        public byte[] ToByteArray(bool vertical)
        {
            // Two bytes per cell. A 3x4 matrix gives 24 bytes.
            byte[] value = new byte[Rows * Columns * 2];
            byte[] arr;
            int count, r, c;
            if (vertical)
            {
                // count is the write position in value and advances by the length of each converted
                // chunk.
                c = 0; count = 0;
                while (c < Columns)
                {
                    r = 0;
                    while (r < Rows)
                    {
                        // Convert.ToUInt16 throws OverflowException for values outside 0..65535,
                        // unlike the plain cast in Write.
                        arr = BitConverter.GetBytes(System.Convert.ToUInt16(M[r, c]));
                        int j = 0;
                        while (j < arr.Length)
                        {
                            value[count] = arr[j];
                            j++;
                            count++;
                        }
                        r++;
                    }
                    c++;
                }
            }
            else
            {
                r = 0; count = 0;
                while (r < Rows)
                {
                    c = 0;
                    while (c < Columns)
                    {
                        arr = BitConverter.GetBytes(System.Convert.ToUInt16(M[r, c]));
                        int j = 0;
                        while (j < arr.Length)
                        {
                            value[count] = arr[j];
                            j++;
                            count++;
                        }
                        c++;
                    }
                    r++;
                }
            }
            return value;
        }


        /// <summary>
        /// Парсинг строки. В случае ошибки матрица не меняется.
        /// </summary>
        /// <param name="text">Строка с данными для завгрузки</param>
        public void Parse(string text)
        {

            // State 0 is between values on a line, 1 is inside a number and 2 is just after a line
            // break.
            int state = 0; /* char state */
            int i;
            char c;
            char[] data = text.ToCharArray();
            string val_buf = "";
            int size = 0; /* size of matrix array */
            int lenght = 0;
            int common_lenght = 0;
            // Holds every value, as each one takes at least a digit and a separator.
            int[] array = new int[data.Length / 2 + 1];
            for (i = 0; i < data.Length; i++)
            {
                c = data[i];
                if (state == 0)
                {
                    if (c == ' ' || c == '\t') continue;
                    if (c == '\r' || c == '\n')
                    {
                        // The first finished line sets the width. Any later line of another width
                        // returns early and leaves the matrix unchanged.
                        if (common_lenght == 0)
                        {
                            common_lenght = lenght;
                        }
                        else
                        {
                            if (lenght != common_lenght)
                                return;
                        }
                        // The count restarts for the next line.
                        lenght = 0;
                        state = 2;
                        continue;
                    }
                    if (c == '-' || c == '+' || (c >= '0' && c <= '9'))
                    {
                        val_buf = "";
                        val_buf += c.ToString();
                        state = 1;
                        continue;
                    }
                }
                else if (state == 1)
                {
                    if (c == ' ' || c == '\t')
                    {
                        array[size] = System.Convert.ToInt32(val_buf);
                        state = 0;
                        lenght++;
                        size++;
                        continue;
                    }
                    if (c == '\r' || c == '\n')
                    {
                        array[size] = System.Convert.ToInt32(val_buf);
                        state = 2;
                        lenght++;
                        size++;
                        if (common_lenght == 0)
                        {
                            common_lenght = lenght;
                        }
                        else
                        {
                            if (lenght != common_lenght)
                                return;
                        }
                        lenght = 0;
                        continue;
                    }
                    if (c >= '0' && c <= '9')
                    {
                        val_buf += c.ToString();
                        continue;
                    }
                }
                else if (state == 2)
                {
                    if (c == ' ' || c == '\t')
                    {
                        state = 0;
                        continue;
                    }
                    // Runs of line breaks, such as CRLF or blank lines, do not end extra rows.
                    if (c == '\r' || c == '\n') continue;
                    if (c == '-' || c == '+' || (c >= '0' && c <= '9'))
                    {
                        val_buf = "";
                        val_buf += c.ToString();
                        state = 1;
                        continue;
                    }
                }
            }
            // A number at the very end of the text with no trailing line break is still stored.
            if (state == 1)
            {
                array[size] = System.Convert.ToInt32(val_buf);
                lenght++;
                size++;
            }
            // A last line without a line break must have the common width too.
            if (common_lenght != 0 && lenght != 0 && lenght != common_lenght) return;
            // When no line break was seen, the values are loaded as a square matrix.
            if (common_lenght == 0)
            {
                Array.Resize(ref array, size);
                Load(array);
                return;
            }

            // The value count must be a whole multiple of the line width. Otherwise the matrix is
            // left unchanged.
            if (size % common_lenght != 0) return;
            Load(array, size / common_lenght, common_lenght, false);
        }

        public static MatrixI Identity(int k)
        {
            MatrixI X = new MatrixI(k, k);
            for (int r = 0; r < k; r++)
            {
                // Off-diagonal cells keep the default 0.
                X[r, r] = 1;
            }
            return X;
        }
    }
}
