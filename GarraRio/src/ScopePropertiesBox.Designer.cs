using System;
using System.ComponentModel;
using System.Windows.Forms;

partial class ScopePropertiesBox
{

    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label sampleIntervalLbl;
    private System.Windows.Forms.Label sampleRateLbl;
    private System.Windows.Forms.Label numSamplesLbl;
    private System.Windows.Forms.Label resEnhanceLbl;
    private System.Windows.Forms.Label resEnhanceLabel;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.ComponentModel.IContainer components;

    #region Disposal and Initialization Code

    /// <summary>
    /// Disposes designer-owned components before the base control releases its handle.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Fixed 170 pixel width with AutoScaleMode None; Label_Resize is wired only to the caption
    /// labels in column 0.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScopePropertiesBox));
        this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
        this.label2 = new System.Windows.Forms.Label();
        this.resEnhanceLbl = new System.Windows.Forms.Label();
        this.label3 = new System.Windows.Forms.Label();
        this.numSamplesLbl = new System.Windows.Forms.Label();
        this.resEnhanceLabel = new System.Windows.Forms.Label();
        this.sampleRateLbl = new System.Windows.Forms.Label();
        this.label1 = new System.Windows.Forms.Label();
        this.sampleIntervalLbl = new System.Windows.Forms.Label();
        this.tableLayoutPanel1.SuspendLayout();
        this.SuspendLayout();
        //
        //tableLayoutPanel1
        //
        resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
        this.tableLayoutPanel1.Controls.Add(this.label2, 0, 0);
        this.tableLayoutPanel1.Controls.Add(this.resEnhanceLbl, 1, 3);
        this.tableLayoutPanel1.Controls.Add(this.label3, 0, 1);
        this.tableLayoutPanel1.Controls.Add(this.numSamplesLbl, 1, 2);
        this.tableLayoutPanel1.Controls.Add(this.resEnhanceLabel, 0, 3);
        this.tableLayoutPanel1.Controls.Add(this.sampleRateLbl, 1, 1);
        this.tableLayoutPanel1.Controls.Add(this.label1, 0, 2);
        this.tableLayoutPanel1.Controls.Add(this.sampleIntervalLbl, 1, 0);
        this.tableLayoutPanel1.Name = "tableLayoutPanel1";
        //
        //label2
        //
        resources.ApplyResources(this.label2, "label2");
        this.label2.AutoEllipsis = true;
        this.label2.Name = "label2";
        this.label2.Resize += new System.EventHandler(this.Label_Resize);
        //
        //resEnhanceLbl
        //
        resources.ApplyResources(this.resEnhanceLbl, "resEnhanceLbl");
        this.resEnhanceLbl.BackColor = System.Drawing.Color.White;
        this.resEnhanceLbl.Name = "resEnhanceLbl";
        //
        //label3
        //
        resources.ApplyResources(this.label3, "label3");
        this.label3.AutoEllipsis = true;
        this.label3.Name = "label3";
        this.label3.Resize += new System.EventHandler(this.Label_Resize);
        //
        //numSamplesLbl
        //
        resources.ApplyResources(this.numSamplesLbl, "numSamplesLbl");
        this.numSamplesLbl.BackColor = System.Drawing.Color.White;
        this.numSamplesLbl.Name = "numSamplesLbl";
        //
        //resEnhanceLabel
        //
        resources.ApplyResources(this.resEnhanceLabel, "resEnhanceLabel");
        this.resEnhanceLabel.AutoEllipsis = true;
        this.resEnhanceLabel.Name = "resEnhanceLabel";
        this.resEnhanceLabel.Resize += new System.EventHandler(this.Label_Resize);
        //
        //sampleRateLbl
        //
        resources.ApplyResources(this.sampleRateLbl, "sampleRateLbl");
        this.sampleRateLbl.BackColor = System.Drawing.Color.White;
        this.sampleRateLbl.Name = "sampleRateLbl";
        //
        //label1
        //
        resources.ApplyResources(this.label1, "label1");
        this.label1.AutoEllipsis = true;
        this.label1.Name = "label1";
        this.label1.Resize += new System.EventHandler(this.Label_Resize);
        //
        //sampleIntervalLbl
        //
        resources.ApplyResources(this.sampleIntervalLbl, "sampleIntervalLbl");
        this.sampleIntervalLbl.BackColor = System.Drawing.Color.White;
        this.sampleIntervalLbl.Name = "sampleIntervalLbl";
        //
        //ScopePropertiesBox
        //
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        resources.ApplyResources(this, "$this");
        this.Controls.Add(this.tableLayoutPanel1);
        this.MaximumSize = new System.Drawing.Size(170, 0);
        this.MinimumSize = new System.Drawing.Size(170, 0);
        this.Name = "ScopePropertiesBox";
        this.tableLayoutPanel1.ResumeLayout(false);
        this.tableLayoutPanel1.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }


    #endregion
}
