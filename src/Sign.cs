/*
 * A warning sign floating over a selectable, of one SignType and a severity. A selectable keeps
 * one sign per type and shows only the most important; the sign uses its type's texture unless it
 * is given one.
 */
using UnityEngine;

namespace Planetbase
{
	public class Sign
	{
		public enum Severity
		{
			Low,
			Medium,
			Critical
		}

		public static Color[] SeverityColors = new Color[] { new Color(1.0f, 0.85f, 0.2f), new Color(1.0f, 0.5f, 0.1f), new Color(0.9f, 0.1f, 0.1f) };

		private GameObject mObject;
		private Severity mSeverity;
		private Texture2D mTexture;

		public Sign(Selectable owner, GameObject anchor, SignType type, Severity severity, Texture2D texture)
		{
			mSeverity = severity;
			mTexture = texture != null ? texture : SignManager.getInstance().getTexture(type);
			mObject = new GameObject();
			mObject.name = "Sign " + type;
			mObject.transform.SetParent(anchor.transform, false);
			mObject.transform.localPosition = Vector3.up * owner.getSignYOffset();
			mObject.transform.localScale = Vector3.one * owner.getSignSize();
		}

		public void destroy()
		{
			Object.Destroy(mObject);
		}

		public bool isMoreImportantThan(Sign other)
		{
			return mSeverity > other.mSeverity;
		}

		public void setActive(bool active)
		{
			mObject.SetActive(active);
		}

		public void setSeverity(Severity severity)
		{
			mSeverity = severity;
		}
	}
}
