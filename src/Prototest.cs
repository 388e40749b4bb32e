/*
 * Record for one test.txt row, covering int, string, float, list and Vector3 point columns.
 */
using UnityEngine;
using System.Collections.Generic;

public class Prototest
{
	public int key;
	public string test_string;
	public float test_float;
	public List<int> test_list_int;
	public List<string> test_list_string;
	public Vector3 test_point;
	public List<Vector3> test_point_list;
}
