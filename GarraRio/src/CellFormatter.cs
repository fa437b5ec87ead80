/*
 * Looks up a value in a table of headers and rows by matching a packet record's properties against
 * lookup columns. It returns the cell to the right of a named column, taken from the first row
 * that matches enough of those columns. ResolveRowValue only reads the header, row and
 * lookup-column lists, and Reset or Clear empties Message.
 */
using System;
using System.Collections.Generic;

internal class CellFormatter
{
	private string message = string.Empty;

	private List<string> lookupColumns = new List<string>();

	private List<string> columnHeaders = new List<string>();

	private List<string[]> rows = new List<string[]>();

	public string Message
	{
		get
		{
			return this.message;
		}
	}

	public CellFormatter()
	{
	}

	/// <summary>
	/// Finds the header equal to columnName ignoring case, then scans rows in order, skipping any
	/// whose target cell (one past the header index) is empty. A row is accepted once
	/// requiredMatches lookup columns agree with the record, or once no column has disagreed and
	/// the lookup columns absent from the headers make up the shortfall. Empty tables, an unknown
	/// column, no accepted row or any exception give null.
	/// </summary>
	public string ResolveRowValue(string columnName, PacketRecord record, int requiredMatches)
	{
		string result = null;
		if (this.columnHeaders.Count <= 0 || this.rows.Count <= 0)
		{
			return result;
		}
		try
		{
			int matched = 0;
			int mismatched = 0;
			int missing = 0;
			int targetIndex = -1;
			int columnIndex = -1;
			bool found = false;
			int i;
			for (i = 0; i < this.columnHeaders.Count; i++)
			{
				if (this.columnHeaders[i].ToString().ToLower() == columnName.ToLower())
				{
					targetIndex = i;
					break;
				}
			}
			if (targetIndex < 0)
			{
				return result;
			}
			if (this.rows.Count <= 0 || this.columnHeaders.Count <= 0)
			{
				return result;
			}
			for (i = 0; i <= this.rows.Count; i++)
			{
				if (found || i >= this.rows.Count)
				{
					break;
				}
				if (!string.IsNullOrEmpty(this.rows[i][targetIndex + 1].ToString()))
				{
					matched = 0;
					mismatched = 0;
					missing = 0;
					columnIndex = -1;
					foreach (string current in this.lookupColumns)
					{
						if (this.columnHeaders.Contains(current))
						{
							columnIndex = this.columnHeaders.IndexOf(current);
							if (!string.IsNullOrEmpty(this.rows[i][columnIndex].ToString()))
							{
								string text = record.GetPropertyContentBasedOnColumnHeader(current).ToLower().Trim();
								// A record value matches if, trimmed and compared without case, it
								// equals this cell or the cell to its right; a cell of '-' matches
								// any value.
								if (text == this.rows[i][columnIndex].ToString().ToLower().Trim() || text == this.rows[i][columnIndex + 1].ToString().ToLower().Trim() || this.rows[i][columnIndex].ToString().ToLower().Trim() == "-")
								{
									matched++;
								}
								else
								{
									mismatched++;
								}
							}
							else if (!string.IsNullOrEmpty(record.GetPropertyContentBasedOnColumnHeader(current)))
							{
								matched++;
							}
							else
							{
								mismatched++;
							}
						}
						else
						{
							missing++;
						}
						// Both tests run after each lookup column, so column order matters. With
						// requiredMatches 2 and lookup columns [C, A], where C is not a header, C
						// gives missing 1 and A gives a match, so 2 - 1 equals missing and the row
						// is accepted.
						if (matched == requiredMatches)
						{
							if (string.IsNullOrEmpty(this.rows[i][targetIndex + 1].ToString()))
							{
								continue;
							}
							result = this.rows[i][targetIndex + 1].ToString();
							found = true;
							break;
						}
						else if (mismatched == 0 && requiredMatches - matched == missing && !string.IsNullOrEmpty(this.rows[i][targetIndex + 1].ToString()))
						{
							result = this.rows[i][targetIndex + 1].ToString();
							found = true;
							break;
						}
					}
				}
			}
		}
		catch (Exception)
		{
			result = null;
		}
		return result;
	}

	public void Reset()
	{
		this.message = string.Empty;
	}

	public void Clear()
	{
		this.Reset();
	}

	public void Prepare()
	{
	}
}
