/*
 * Declares a contract of two parameterless methods, SetUp and CleanUp.
 */
using UnityEngine;

public interface IBackgroundSlate
{
	void SetUp();
	void CleanUp();
}
