/*
 * Parses a transform attribute string into an SKMatrix and combines such matrices. The string
 * constructor records where each keyword first appears. If the matrix form is present, it reads
 * six numbers straight into Matrix and stops. Otherwise it reads translate, rotate, scale and skew
 * numbers into the public fields and calls ComputeMatrix, which applies them in the order they
 * appeared in the text. The fields and the keyword order are kept, so a caller can change a field
 * and call ComputeMatrix again. MultiplyBy and GetSvgMatrixValues read and write only Matrix.
 */
using System;
using SkiaSharp;
using System.Linq;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Microsoft.ML.OnnxRuntime.Tensors;
using Localization;

namespace App.Search;
class TransformParser//能承载变换信息的类，可以进行变换运算
{
    public float TranslateX; 
    public float TranslateY;
    public float RotateAngle;
    public float RotateCenterX;
    public float RotateCenterY;
    public float ScaleX;
    public float ScaleY;
    public float SkewX;
    public float SkewY;
    public SKMatrix Matrix;
    /// <summary>
    /// Each pair holds a keyword and its first index in the transform text, sorted by that index. A
    /// keyword that does not appear has index -1, and ComputeMatrix skips it.
    /// </summary>
    private List<KeyValuePair<string,int>> li_index = new List<KeyValuePair<string,int>>();
    public TransformParser(TransformParser other)
    {
        TranslateX = other.TranslateX;
        TranslateY = other.TranslateY;
        RotateAngle = other.RotateAngle;
        RotateCenterX = other.RotateCenterX;
        RotateCenterY = other.RotateCenterY;
        ScaleX = other.ScaleX;
        ScaleY = other.ScaleY;
        SkewX = other.SkewX;
        SkewY = other.SkewY;
        // This assigns the same list object, so the copy and its source share one keyword order.
        // Matrix is a struct, so its value is copied.
        li_index = other.li_index;
        Matrix = other.Matrix;
    }
    public TransformParser(string transform)
    {
        li_index.Add(new KeyValuePair<string, int>(StringTable.TranslateKeyword(),transform.IndexOf(StringTable.TranslateKeyword())));
        li_index.Add(new KeyValuePair<string, int>(StringTable.RotateKeyword(), transform.IndexOf(StringTable.RotateKeyword())));
        li_index.Add(new KeyValuePair<string, int>(StringTable.ScaleKeyword(), transform.IndexOf(StringTable.ScaleKeyword())));
        // The skew entries store the key strings that ComputeMatrix compares against, while their
        // index comes from searching for the separate keyword strings.
        li_index.Add(new KeyValuePair<string, int>(StringTable.SkewXKey(), transform.IndexOf(StringTable.SkewXKeyword())));
        li_index.Add(new KeyValuePair<string, int>(StringTable.SkewYKey(), transform.IndexOf(StringTable.SkewYKeyword())));
        // Sorting puts the keywords in text order, so a translate written before a rotate is
        // composed before it. The -1 entries move to the front and are skipped.
        li_index.Sort((a, b) => a.Value.CompareTo(b.Value));

        if (transform.Contains(StringTable.MatrixKeyword()))
        {
            Regex regex_matrix = new Regex(StringTable.MatrixPattern(), RegexOptions.IgnoreCase);
            // The first capture group is split on spaces and commas and parsed with the invariant
            // culture. At least six numbers are needed.
            var mai = regex_matrix.Match(transform).Groups[1].Value.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(d=>Convert.ToSingle(d, CultureInfo.InvariantCulture)).ToArray();
            // Numbers a b c d e f are placed in row-major order as [a c e; b d f; 0 0 1]. Example:
            // 1 0 0 1 5 7 gives a pure translation by (5,7). The early return leaves every other
            // field at zero and skips ComputeMatrix.
            Matrix = new SKMatrix(new float[] { mai[0],mai[2],mai[4],mai[1], mai[3],mai[5], 0, 0, 1 });
            return;
        }
        if (transform.Contains(StringTable.TranslateKeyword()))
        {
            Regex regex_translate = new Regex(StringTable.TranslatePattern());
            Match match = regex_translate.Match(transform);
            // Groups 1 and 2 must both capture numbers; an empty group makes Convert.ToSingle
            // throw a FormatException.
            TranslateX = Convert.ToSingle(match.Groups[1].Value, CultureInfo.InvariantCulture);
            TranslateY = Convert.ToSingle(match.Groups[2].Value, CultureInfo.InvariantCulture);
        }
        if (transform.Contains(StringTable.RotateKeyword()))
        {
            Regex regex_rotate = new Regex(StringTable.RotatePattern());
            string[] v = regex_rotate.Match(transform).Groups[1].Value.ToString().Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            RotateAngle = Convert.ToSingle(v[0], CultureInfo.InvariantCulture);
            // With more than one number, v[1] and v[2] are read as the centre, so a centre must be
            // given as both coordinates.
            if (v.Length > 1)
            {
                RotateCenterX = Convert.ToSingle(v[1], CultureInfo.InvariantCulture);
                RotateCenterY = Convert.ToSingle(v[2], CultureInfo.InvariantCulture);
            }
        }
        if (transform.Contains(StringTable.ScaleKeyword()))
        {
            Regex regex_scale = new Regex(StringTable.ScalePattern());
            string[] v = regex_scale.Match(transform).Groups[1].Value.ToString().Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            ScaleX = Convert.ToSingle(v[0], CultureInfo.InvariantCulture);
            // A single number scales both axes the same: a value of 2 gives ScaleX = ScaleY = 2.
            ScaleY = ScaleX;
            if (v.Length > 1)
            {
                ScaleY = Convert.ToSingle(v[1], CultureInfo.InvariantCulture);
            }
        }
        if (transform.Contains(StringTable.SkewXKeyword()))
        {
            Regex regex_x = new Regex(StringTable.SkewXPattern());
            string[] v = regex_x.Match(transform).Groups[1].Value.ToString().Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            SkewX = Convert.ToSingle(v[0], CultureInfo.InvariantCulture);
        }
        if (transform.Contains(StringTable.SkewYKeyword()))
        {
            Regex regex_y = new Regex(StringTable.SkewYPattern());
            string[] v = regex_y.Match(transform).Groups[1].Value.ToString().Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            SkewY = Convert.ToSingle(v[0], CultureInfo.InvariantCulture);
        }
        Matrix = ComputeMatrix();
    }
    public SKMatrix ComputeMatrix ()
    {
        SKMatrix _matrix = SKMatrix.CreateIdentity();
        // Skew along x and along y share one TransformMath.Skew call. It is made at the position
        // of whichever skew keyword comes first and passes both SkewX and SkewY.
        bool appliedskew = false;
        foreach (var item in li_index)
        {
            if (item.Value >= 0)
            {
                if (item.Key.Equals(StringTable.TranslateKeyword()))
                { //平移变换
                    _matrix = TransformMath.PreTranslate(_matrix, TranslateX, TranslateY);
                }
                else
                if (item.Key.Equals(StringTable.RotateKeyword()))
                { //旋转变换
                    _matrix = TransformMath.Rotate(_matrix, RotateAngle, RotateCenterX, RotateCenterY);
                }
                else
                if (item.Key.Equals(StringTable.ScaleKeyword()))
                { //缩放变换
                    _matrix = TransformMath.Scale(_matrix, ScaleX, ScaleY);
                }
                else
                if (item.Key.Equals(StringTable.SkewXKey()) || item.Key.Equals(StringTable.SkewYKey()))
                { //斜切变换
                    if (!appliedskew)
                    {
                        appliedskew = true;
                        _matrix = TransformMath.Skew(_matrix, SkewX, SkewY); //倾斜变换
                    }
                }
            }
        }

        // The result is also stored in Matrix. Calling this replaces any value that MultiplyBy or
        // the matrix form put there.
        Matrix = _matrix;
        return _matrix;
    }
    public TransformParser Clone ()
    {
        // The clone shares li_index with this instance through the copy constructor.
        TransformParser _result = new TransformParser(this);//复制
        return _result;
    }
    public TransformParser MultiplyBy (TransformParser other)
    {
        TransformParser _result = this.Clone();
        SKMatrix result_matrix = SKMatrix.CreateIdentity();
        // Identity post-concatenated with Matrix is just Matrix. PreConcat then gives Matrix ×
        // other.Matrix, so points are mapped by other first and by this transform second. Only the
        // clone's Matrix changes; its other fields still hold this instance's values.
        result_matrix = result_matrix.PostConcat(Matrix);
        result_matrix = result_matrix.PreConcat(other.Matrix);
        _result.Matrix = result_matrix;
        return _result;
    }
    public Single[] GetSvgMatrixValues ()//矩阵映射到xml
    {
        float[] value = new float[9];
        Matrix.GetValues(value);
        // GetValues fills row-major [ScaleX, SkewX, TransX, SkewY, ScaleY, TransY, perspective…].
        // Picking indices 0, 3, 1, 4, 2, 5 undoes the constructor's layout and returns a b c d e
        // f. Example: a translation by (5,7) returns 1 0 0 1 5 7.
        return new float[] { value[0], value[3], value[1], value[4],  value[2], value[5] };
    }
}
