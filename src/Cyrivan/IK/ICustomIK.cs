/*
 * Custom IK control: play, stop, pause, play once, state update and end.
 */
using UnityEngine;

namespace Cyrivan.IK
{
	public interface ICustomIK
	{
		bool	Play();
		void	Stop();
		void	Pause(float pauseTime);
		bool	PlayOnce(float pauseTime);
		
		void	UpdateState();
		void	End();
	}
}
