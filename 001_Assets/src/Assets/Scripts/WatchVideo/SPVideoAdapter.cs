/*
 * Adds nothing, so it inherits VideoAdapter's empty behaviour and HasVideo returning false.
 */
using UnityEngine;
using System;

[Serializable]
public class SPVideoAdapter : VideoAdapter
{

public SPVideoAdapter() {
	}

}
