/*
 * WinForms user control holding a component container and one main panel.
 */
using System.ComponentModel;
using System.Windows.Forms;

internal class OutputControl : UserControl
{
	private IContainer components;
	private Panel mainPanel;
}
