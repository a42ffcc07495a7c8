/*
 * A named gauge (condition, oxygen, storage, a character's needs...): a value up to a maximum, whose
 * ratio falls into the levels set by four thresholds. A negative value means "not valid yet".
 */
using UnityEngine;

namespace Planetbase
{
	public class Indicator
	{
		private string mName;
		private Texture2D mIcon;
		private IndicatorType mType;
		private SignType mSignType;
		private float mValue;
		private float mMax;

		// Ratio thresholds of the levels, worst first
		private float mExtremelyLowLevel = 0.1f;
		private float mVeryLowLevel = 0.25f;
		private float mLowLevel = 0.5f;
		private float mWarningLevel = 0.75f;

		public Indicator(string name, Texture2D icon, IndicatorType type, float value, float max, SignType signType = SignType.Unknown)
		{
			mName = name;
			mIcon = icon;
			mType = type;
			mValue = value;
			mMax = max;
			mSignType = signType;
		}

		public void setLevels(float extremelyLow, float veryLow, float low, float warning)
		{
			mExtremelyLowLevel = extremelyLow;
			mVeryLowLevel = veryLow;
			mLowLevel = low;
			mWarningLevel = warning;
		}

		public string getName()
		{
			return mName;
		}

		public Texture2D getIcon()
		{
			return mIcon;
		}

		public float getValue()
		{
			return mValue;
		}

		// Not clamped: a loaded value may be set before its maximum
		public void setValue(float value)
		{
			mValue = value;
		}

		public void setMax(float max)
		{
			mMax = max;
		}

		public void setName(string name)
		{
			mName = name;
		}

		public void setIcon(Texture2D icon)
		{
			mIcon = icon;
		}

		public bool isValidValue()
		{
			return mValue >= 0.0f;
		}

		public float getRatio()
		{
			return mValue / mMax;
		}

		// Returns true once the maximum is reached
		public bool increase(float amount)
		{
			mValue += amount;
			if (mValue >= mMax)
			{
				mValue = mMax;
				return true;
			}
			return false;
		}

		// Returns true once zero is reached
		public bool decrease(float amount)
		{
			mValue -= amount;
			if (mValue <= 0.0f)
			{
				mValue = 0.0f;
				return true;
			}
			return false;
		}

		public bool isMaxedOut()
		{
			return mValue >= mMax;
		}

		public IndicatorLevel getLevel()
		{
			float ratio = getRatio();
			if (ratio < mExtremelyLowLevel)
			{
				return IndicatorLevel.ExtremelyLow;
			}
			if (ratio < mVeryLowLevel)
			{
				return IndicatorLevel.VeryLow;
			}
			if (ratio < mLowLevel)
			{
				return IndicatorLevel.Low;
			}
			if (ratio < mWarningLevel)
			{
				return IndicatorLevel.Warning;
			}
			return IndicatorLevel.Optimal;
		}

		public bool isLow()
		{
			return getLevel() <= IndicatorLevel.Low;
		}

		public bool isVeryLow()
		{
			return getLevel() <= IndicatorLevel.VeryLow;
		}

		public bool isExtremelyLow()
		{
			return getLevel() == IndicatorLevel.ExtremelyLow;
		}

		public Sign.Severity getSignSeverity()
		{
			return isVeryLow() ? Sign.Severity.Critical : Sign.Severity.Low;
		}
	}
}
