/*
 * Serializable challenge settings: a WorldType, a float timer and four ints, whose properties b,
 * w, wa and wc read and write the public underscore fields without any checks.
 */
using UnityEngine;
using System.Security;
using System.Xml.Serialization;
using System;

[System.Serializable]
public class Challenge {

	public int _b, _w, _wc, _wa;
	public WorldType world;
	public float timer;

	public int b {
		get{
			return _b;
		}
		set{
			this._b = value;
		}
	}

	public int w {
		get{
			return _w;
		}
		set{
			this._w = value;
		}
	}

	public int wa {
		get{
			return _wa;
		}
		set{
			this._wa = value;
		}
	}

	public int wc {
		get{
			return _wc;
		}
		set{
			this._wc = value;
		}
	}


}
