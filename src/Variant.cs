/*
 * Wraps an int, float, string, bool or string-keyed map in one value that exposes every view at
 * once. The views are computed in the constructor and fixed afterwards. Arithmetic and ordering
 * work only on numeric variants and go through AsFloat, and arithmetic returns new float-built
 * variants. Equality and hashing go by AsString.
 */
using System;
using System.Collections.Generic;

public class Variant : IComparable {
	public Variant(int value) {
		this.AsInt = value;
		this.AsFloat = value;
		this.AsString = value.ToString();
		this.IsNumeric = true;
		this.IsMap = false;
		this.AsBool = (0 != value);
	}

	public Variant(float value) {
		// The int view truncates toward zero, so 2.7 gives AsInt 2 and -2.7 gives -2.
		this.AsInt = (int)value;
		this.AsFloat = value;
		this.AsString = value.ToString();
		this.IsNumeric = true;
		this.IsMap = false;
		this.AsBool = (0f != value);
	}

	public Variant(string value) {
		float fvalue;
		// When parsing fails, fvalue is 0, so a non-numeric string gets AsFloat and AsInt of 0 and
		// IsNumeric false.
		this.IsNumeric = float.TryParse(value, out fvalue);
		this.AsFloat = fvalue;
		this.AsInt = (int)fvalue;
		this.AsString = value;
		this.IsMap = false;
		// bool.Parse accepts only true or false, ignoring case and surrounding spaces, and throws
		// otherwise, which the catch turns into false. So "1" is numeric but has AsBool false.
		try {
			this.AsBool = bool.Parse(value);
		} catch {
			this.AsBool = false;
		}
	}

	public Variant(bool value) {
		this.AsInt = (value ? 1 : 0);
		this.AsFloat = this.AsInt;
		this.AsString = (value ? "true" : "false");
		// Booleans count as non-numeric, so they cannot take part in arithmetic or comparison even
		// though AsInt and AsFloat are set.
		this.IsNumeric = false;
		this.IsMap = false;
		this.AsBool = value;
	}

	public Variant(Dictionary<string, Variant> value) {
		this.AsInt = 0;
		this.AsFloat = 0f;
		this.AsString = string.Empty;
		this.IsNumeric = false;
		this.IsMap = true;
		this.AsMap = value;
		this.AsBool = false;
	}

	public int AsInt { get; private set; }

	public float AsFloat { get; private set; }

	public string AsString { get; private set; }

	public bool AsBool { get; private set; }

	public bool IsNumeric { get; private set; }

	public bool IsMap { get; private set; }

	public Dictionary<string, Variant> AsMap { get; private set; }

	public static Variant operator +(Variant v, Variant w) {
		if (!v.IsNumeric || !w.IsNumeric) {
			throw new System.ArgumentException("Only numeric variants support mathematical operations.");
		}
		return new Variant(v.AsFloat + w.AsFloat);
	}

	public static Variant operator -(Variant v, Variant w) {
		if (!v.IsNumeric || !w.IsNumeric) {
			throw new System.ArgumentException("Only numeric variants support mathematical operations.");
		}
		return new Variant(v.AsFloat - w.AsFloat);
	}

	public static Variant operator *(Variant v, Variant w) {
		if (!v.IsNumeric || !w.IsNumeric) {
			throw new System.ArgumentException("Only numeric variants support mathematical operations.");
		}
		return new Variant(v.AsFloat * w.AsFloat);
	}

	public static Variant operator /(Variant v, Variant w) {
		if (!v.IsNumeric || !w.IsNumeric) {
			throw new System.ArgumentException("Only numeric variants support mathematical operations.");
		}
		// Division is done on floats, so Variant(7) / Variant(2) gives AsFloat 3.5 and AsInt 3.
		// Dividing by zero yields infinity rather than throwing.
		return new Variant(v.AsFloat / w.AsFloat);
	}

	/// <summary>
	/// Here ^ means power: Variant(2) ^ Variant(3) gives 8, computed in double and narrowed back to
	/// float.
	/// </summary>
	public static Variant operator ^(Variant v, Variant w) {
		if (!v.IsNumeric || !w.IsNumeric) {
			throw new System.ArgumentException("Only numeric variants support mathematical operations.");
		}
		return new Variant((float)System.Math.Pow(v.AsFloat, w.AsFloat));
	}

	public static bool operator <(Variant v, Variant w) {
		return (v.CompareTo(w) == -1);
	}

	public static bool operator <=(Variant v, Variant w) {
		return (v.CompareTo(w) <= 0);
	}

	public static bool operator >(Variant v, Variant w) {
		return (v.CompareTo(w) == 1);
	}

	public static bool operator >=(Variant v, Variant w) {
		return (v.CompareTo(w) >= 0);
	}

	/// <summary>
	/// A null argument ranks below every variant, and non-numeric variants or objects of other
	/// types throw.
	/// </summary>
	public int CompareTo(object o) {
		if (o == null) {
			return 1;
		}
		Variant v = o as Variant;
		if (v != null) {
			if (!this.IsNumeric || !v.IsNumeric) {
				throw new System.ArgumentException("Only numeric variants can be compared.");
			}
			if (this.AsFloat > v.AsFloat) {
				return 1;
			} else if (this.AsFloat < v.AsFloat) {
				return -1;
			} else {
				return 0;
			}
		} else {
			throw new System.ArgumentException("Object is not a Variant.");
		}
	}

	public override int GetHashCode() {
		return AsString.GetHashCode ();
	}

	/// <summary>
	/// Because only AsString is compared, Variant(1) equals Variant("1") and Variant(true) equals
	/// Variant("true").
	/// </summary>
	public override bool Equals(object o) {
		if (o == null) {
			return false;
		}
		Variant v = o as Variant;
		if (v != null) {
			return this.AsString == v.AsString;
		} else {
			throw new System.ArgumentException("Object is not a Variant.");
		}
	}
}
