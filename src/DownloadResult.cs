/*
 * Holds a download's bytes or the exception that ended it.
 */
using System;

public class DownloadResult
{
	public byte[] result;
	
	public Exception error;
	public DownloadResult(byte[] result, Exception error)
	{
		this.result = result;
		this.error = error;
	}
}
