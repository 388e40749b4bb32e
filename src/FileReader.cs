/*
 * Reads a whole text file found under Util.DataPath, decoding it with Encoding.Default.
 */
using UnityEngine;
using System;
using System.IO;  
using System.Text; 

using LuaFramework;

public class FileReader {

	public FileReader()
    {
		
	}

    public static String GetFileText(String fileName)
    {
        return File.ReadAllText(Util.DataPath + fileName, Encoding.Default);
    }
}
