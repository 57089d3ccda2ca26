/*
 * Holds the time-server JSON that JsonUtility fills by field name.
 */
using UnityEngine;
using UnityEngine.Networking;
 
public class TimeCheck
{
	public string id;
	public double st;
	public int next;
}
