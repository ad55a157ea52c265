/*
 * Attribute carrying a lower bound that is either an int or a float. Each constructor sets its
 * bound through the matching setter, which also records that type. Reading the other type's bound
 * throws a UnityException naming the type that was stored.
 */
using System;
using UnityEngine;

public class NotLessThanAttribute : PropertyAttribute
{
	public int IntBound
	{
		get
		{
			if (FixedType != typeof(int))
				throw new UnityException(FixedType.ToString() + " is set, asked for int in " + GetType());

			return m_intBound;
		}
		protected set
		{
			FixedType = typeof (int);
			m_intBound = value;
		}
        
	}
	public float FloatBound
	{
		get
		{
			if (FixedType != typeof(float))
				throw new UnityException(FixedType.ToString() + " is set, asked for float in " + GetType());

			return m_floatBound;
		}
		protected set
		{
			FixedType = typeof (float);
			m_floatBound = value;
		}
	}
	/// <summary>
	/// Only the two bound setters write this, so after either constructor it is typeof(int) or
	/// typeof(float).
	/// </summary>
	private Type FixedType { get; set; }

	private float m_floatBound;
	private int   m_intBound;

	public NotLessThanAttribute(int lowerBound)
	{
		IntBound = lowerBound;
	}

	public NotLessThanAttribute(float lowerBound)
	{
		FloatBound = lowerBound;
	}
}
