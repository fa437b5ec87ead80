/*
 * Keeps a binary text box and a hex text box in step: editing either one rewrites the other, and
 * key filters limit typing to the matching digits plus backspace. The shared bTextBoxEntered flag
 * stops the write into the other box from firing that box's handler back, and it is reset on every
 * exit path. OK is enabled only while the edited text is a fully valid number. A pattern is loaded
 * into the shared PatternFormatter instance, which is cleared again when the dialog closes.
 */
using System;
using System.Windows.Forms;

internal partial class BinaryHexDialog : DialogBase
{
    private void txtBinary_KeyPress(object sender, KeyPressEventArgs e)
    {
        // Character 8 is backspace, which is let through so that digits can be deleted.
        if (HexDigitSet.BinaryDigits.Contains(e.KeyChar.ToString().ToUpper()))
            e.Handled = false;
        else if (e.KeyChar == 8)
            e.Handled = false;
        else
            e.Handled = true;
    }

    private void txtBinary_TextChanged(object sender, EventArgs e)
    {
        if (this.bTextBoxEntered)
            return;
        this.bTextBoxEntered = true;
        if (string.IsNullOrEmpty(this.txtBinary.Text))
        {
            this.txtHex.Text = string.Empty;
            this.bTextBoxEntered = false;
        }
        else
        {
            this.txtHex.Text = string.Empty;
            // Trim leaves something only if a character other than 0 or 1 is present, which
            // catches text that did not pass the key filter; the hex box stays empty.
            if (this.txtBinary.Text.Trim('0', '1').Length != 0)
            {
                base.GetOkButton().Enabled = false;
                this.bTextBoxEntered = false;
                return;
            }
            // Converts four bits at a time from the right end. For "101101" the loop reads "1101"
            // as d, startIndex drops to -2, and the leftover "10" becomes 2, giving "2D". A length
            // that is a multiple of 4 leaves startIndex at -4 and skips the leftover step.
            int startIndex = this.txtBinary.Text.Length - 4;
            for (; startIndex >= 0; startIndex -= 4)
                this.txtHex.Text = Convert.ToString(Convert.ToByte
                    (this.txtBinary.Text.Substring(
                        startIndex, 4), 2), 16) + this.txtHex.Text;
            if (startIndex > -4)
                this.txtHex.Text = Convert.ToString(Convert.ToByte
                        (this.txtBinary.Text
                            .Substring(0, startIndex + 4), 2), 16) +
                                this.txtHex.Text;
            if (!string.IsNullOrEmpty(this.txtHex.Text))
                this.txtHex.Text = this.txtHex.Text.ToUpper();
            if (string.IsNullOrEmpty(this.txtBinary.Text))
                base.GetOkButton().Enabled = false;
            else
                base.GetOkButton().Enabled = true;
            this.bTextBoxEntered = false;
        }
    }

    private void txtHex_KeyPress(object sender, KeyPressEventArgs e)
    {
        if (HexDigitSet.HexDigits.Contains(e.KeyChar.ToString().ToUpper()))
            e.Handled = false;
        else if (e.KeyChar == 8)
            e.Handled = false;
        else
            e.Handled = true;
    }

    private void txtHex_TextChanged(object sender, EventArgs e)
    {
        if (this.bTextBoxEntered)
            return;
        this.bTextBoxEntered = true;
        if (string.IsNullOrEmpty(this.txtHex.Text))
        {
            this.txtBinary.Text = string.Empty;
            this.bTextBoxEntered = false;
        }
        else
        {
            this.txtBinary.Text = string.Empty;
            // Uppercased first so that lowercase digits pass the same check against HexDigits.
            if (this.txtHex.Text.ToUpper().Trim(HexDigitSet.HexDigits.ToCharArray()).Length != 0)
            {
                base.GetOkButton().Enabled = false;
                this.bTextBoxEntered = false;
                return;
            }
            // Each hex digit becomes exactly four bits, so "2D" gives "00101101" with its leading
            // zeros kept.
            for (int index = 0; index < this.txtHex.Text.Length; ++index)
                this.txtBinary.Text +=
                    Convert.ToString(Convert.ToByte
                        (this.txtHex.Text
                            .Substring(index, 1), 16), 2).PadLeft(4, '0');
            if (string.IsNullOrEmpty(this.txtHex.Text))
                base.GetOkButton().Enabled = false;
            else
                base.GetOkButton().Enabled = true;
            this.bTextBoxEntered = false;
        }
    }

    private void LoadPattern(PatternData data)
    {
        // Cleared before Setup so the formatter starts from nothing left by an earlier load.
        PatternFormatter.Instance.Clear();
        PatternFormatter.Setup(false, data);
    }

    private void OnDialogClosed(object sender, EventArgs e)
    {
        ChangeNotifier.Invoke(false);
        PatternFormatter.Instance.Clear();
    }
}
