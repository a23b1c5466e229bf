/*
 * Turns a tween into a one-shot timer that calls back with a stored row index after a delay, or at
 * once when the delay is zero or less.
 */
using UnityEngine;
using UnityEngine.Events;
namespace GameService029{
	public class CRowDelayTimer : AcTween.CAcTweenCore
	{
		private RowDelayCallBack m_rowDelayCallback;
		private int m_iRow;
		public delegate void RowDelayCallBack( int _iRow );

		public CRowDelayTimer()
			:base( 1.0f, 0.0f, 1.0f ){}

		public void delayToCallback ( float _fDalay , RowDelayCallBack _DelayCallback , int _iRow ){

			m_rowDelayCallback = _DelayCallback;
			m_iRow = _iRow;
			// CSlotMachine.Update calls UpdateTween on these timers every frame to advance them.
			this.m_endCallback = this.doCallBack;
			if( _fDalay > 0 ){
				this.m_fDuration = _fDalay;
				this.playTween( true );
			}else
				this.doCallBack();
		}

		private void doCallBack (){
			if( m_rowDelayCallback != null ){
				m_rowDelayCallback( m_iRow );
			}
		}
	}
}
