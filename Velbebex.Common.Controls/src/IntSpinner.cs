/*
 * Specializes NumericEditor for System.Int32 values, passing an Int32Converter to its base
 * constructor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using T = System.Int32;

[ToolboxBitmap(typeof(NumericUpDown))]
public class IntSpinner : NumericEditor<T> {
    public IntSpinner()
        : base(new System.ComponentModel.Int32Converter()) {
    }
}
