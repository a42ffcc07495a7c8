/*
 * Holds the base-wide alert state. From it, the class derives whether characters may go outside
 * and which specializations fight or flee. Changing the state also starts or fades a looping
 * alarm.
 */
namespace Planetbase
{
	public class SecurityManager : Singleton<SecurityManager>
	{	// Private member variables
		private AlertState mAlertState;
		private int mAlertSoundId = -1;

		#region Public methods
		/// <summary>
		/// Any alert state notifies characters on every call. The loop starts only once, because
		/// its id stays set until NoAlert fades it and resets the id to -1.
		/// </summary>
		public void setAlertState(AlertState alertState)
		{
			mAlertState = alertState;

			// Play sounds
			if(mAlertState == AlertState.NoAlert)
			{	// Fade out when there is no alert
				if(mAlertSoundId != -1)
				{
					AudioPlayer.getInstance().fadeSound(mAlertSoundId);
					mAlertSoundId = -1;
				}
			}
			else
			{	// Start alert sound
				Character.onAlert();
				if(mAlertSoundId == -1)
				{
					mAlertSoundId = AudioPlayer.getInstance().playLoop(SoundList.getInstance().RedAlert, null);
				}
			}
		}
		public AlertState getAlertState()
		{
			return mAlertState;
		}
		public bool isGoingOutsideAllowed()
		{
			return mAlertState == AlertState.NoAlert;
		}
		public bool isSpecializationOnAlert(Specialization specialization)
		{
			return mAlertState != AlertState.NoAlert && (specialization == TypeList<Specialization, SpecializationList>.find<Medic>() || specialization == TypeList<Specialization, SpecializationList>.find<Guard>());
		}
		public bool isSpecializationCombating(Specialization specialization)
		{
			return mAlertState == AlertState.RedAlert || specialization.hasFlag(32);
		}
		/// <summary>
		/// This is the exact negation of isSpecializationCombating, so every specialization either
		/// combats or flees.
		/// </summary>
		public bool isSpecializationFleeing(Specialization specialization)
		{
			return mAlertState != AlertState.RedAlert && !specialization.hasFlag(32);
		}
		#endregion
	}
}
