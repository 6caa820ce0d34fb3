/*
 * Holds the keys a training listener matches against step keys, plus the last matched step key.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class BaseTrainingListener : NorletraObject 
{
	[NonSerialized]
	public	string stepKey;
	public	List<string> key = new List<string>();
}
