/*
 * Base class for notification actions: Execute performs the action and PlaySFX plays its sound.
 */
using UnityEngine;

namespace LostPhone {
	public abstract class Intent {
        public abstract void Execute();
		public abstract void PlaySFX();
	}
}
