/*
 * Serializable pair of file name and line that Test records for where a test ended. The default
 * constructor leaves a null name and line -1, which isValid rejects and refString shows as
 * "Invalid".
 */
namespace Testomatic
{

using UnityEngine;

[System.Serializable]
public class TextFileLineRef
{
	[SerializeField]
	private string m_fileName;
	
	[SerializeField]
	private int m_lineNumber = -1;

	public TextFileLineRef()
	{
	}

	public TextFileLineRef(string inFileName, int inLineNumber)
	{
		InternalAssert.Assert(inFileName != null);
		InternalAssert.Assert(inLineNumber >= 0);

		m_fileName = inFileName;
		m_lineNumber = inLineNumber;
	}

	public bool isValid
	{
		get
		{
			return m_fileName != null && m_fileName != string.Empty && lineNumber >= 0;
		}
	}

	public string refString
	{
		get
		{
			if (fileName != null)
			{
				return fileName + " (line " + lineNumber + ")";
			}
			else
			{
				return "Invalid";
			}
		}
	}

	public string fileName
	{
		get
		{
			return m_fileName;
		}
	}

	public int lineNumber
	{
		get
		{
			return m_lineNumber;
		}
	}
}

} // namespace Testomatic
