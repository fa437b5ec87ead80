/*
 * Specializes NumericEditor for System.Single values, passing a SingleConverter to its base
 * constructor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using T = System.Single;

[ToolboxBitmap(typeof(NumericUpDown))]
public class FloatSpinner : NumericEditor<T> {
    public FloatSpinner()
        : base(new System.ComponentModel.SingleConverter()) {
    }
}
