/*
 * Sample component applying PasswordAttribute to four string fields, each with a different set of
 * arguments.
 */
using UnityEngine;

public class PasswordExample : MonoBehaviour
{
	[PasswordAttribute]
	public string pass;

	[PasswordAttribute(3, 6)]
	public string pass2;

	[PasswordAttribute(3, false)]
	public string pass3;

	[PasswordAttribute(5, 6, false)]
	public string pass4;
}
