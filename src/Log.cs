/*
 * Static logging entry points; all four method bodies are empty.
 */
using UnityEngine;

public static class Log
{

	public static int logLevel = 2;

	public static void D(object o)
	{
	}

	public static void I(object o)
	{
	}


	public static void W(object o)
	{
	}

	public static void E(object o)
	{
	}

}
