/*
 * Plays the clip of the Animation component on the same object, either through a plain
 * Animation.Play or, when _isUseTimeScale is false, through a coroutine that advances the clip by
 * unscaled real time multiplied by _speed and samples it every frame. Awake caches the component
 * and its default clip name and may start playback at once. Play, Play(string) and Stop first stop
 * any running coroutine, so only one playback runs at a time, and each resets _speed to 1.
 */
using UnityEngine;
using System.Collections;

public class AnimationExtention : MonoBehaviour 
{
	//------------------------------------------
	// Public Valiables
	//------------------------------------------
	
	public 	bool		_playAutomaticaly;				///< 자동으로 재생할지
	public	bool		_isUseTimeScale;				///< 슬로우 정도를 어떻게 할건지

	//------------------------------------------
	// Private Valiables
	//------------------------------------------
	
	private string		_clipname;						///< 클립 이름	
	private float		_speed = 1.0f; 					///< 애니메이션 속도
	private IEnumerator	_playProc;						///< 실행 Procedure
	
	void Awake()
	{
		_animation = transform.GetComponent<Animation>();
		
		// 컴포넌트가 지정되지 않았다면
		if( null == _animation )
			return;
		
		// Playback uses the default clip until Play(string) replaces the name.
		_clipname = _animation.clip.name;
		
		if ( _playAutomaticaly )
		{
			_playProc = PlayAnimation();
			
			StartCoroutine( _playProc );
		}
	}
	
	public void	Play()
	{
		_speed = 1.0f;
		
		if( _playProc != null )
			StopCoroutine( _playProc );
		
		_playProc = PlayAnimation();

		StartCoroutine( _playProc );
	}

	public void 	SetSpeed( float speed )
	{
		_speed = speed;
	}

	public void	Stop()
	{
		if( _playProc != null )
			StopCoroutine( _playProc );
		
		// A stopped coroutine can't clear the flag itself, so Stop clears it here.
		_isPlaying = false;
		
		_animation.Stop();

		_speed = 1.0f;
	}

	public void Play( string clip )
	{
		_clipname = clip;
		
		_speed = 1.0f;
		
		if( _playProc != null )
			StopCoroutine( _playProc );
		
		_playProc = PlayAnimation();
		
		StartCoroutine( _playProc );
	}

	public bool _isPlaying		{ get; private set; }
	public Animation _animation{ get; private set; }
	
	private IEnumerator	PlayAnimation()
	{
		if( !_isUseTimeScale )
		{
			AnimationState _currState = _animation[_clipname];

			_isPlaying=	true;
			
			float	_progressTime = 0.0f;
			float	_timeAtLastFrame = 0.0f;
			float	_timeAtCurrentFrame = 0.0f;
			float	deltaTime = 0.0f;

			_animation.Play(_clipname);

			_timeAtLastFrame = Time.realtimeSinceStartup;
			
			while( _isPlaying )
			{
				_timeAtCurrentFrame = Time.realtimeSinceStartup;
				// Real elapsed time is scaled by _speed, so a 0.02 s frame gap at speed 0.5
				// advances the clip by 0.01 s.
				deltaTime = (_timeAtCurrentFrame - _timeAtLastFrame) * _speed;
				_timeAtLastFrame = _timeAtCurrentFrame;
				
				_progressTime += deltaTime;
				
				// 애니메이션 효과를 적용시긴다.
				_currState.normalizedTime = _progressTime / _currState.length;
				_animation.Sample();
				
				// 진행시간이 클립보다 크다면
				if( _progressTime >= _currState.length )
				{
					// A non-looping clip ends the loop once its length is reached, while a looping
					// clip restarts from zero and drops the overshoot.
					if ( _currState.wrapMode != WrapMode.Loop)
					{
						_isPlaying = false;
					}
					else
					{
						_progressTime = 0.0f;
					}
				}
				
				yield return new WaitForEndOfFrame();
			}
			
			yield return null;
		}
		else
		{
			_animation.Play(_clipname);
		}
		
		// Clearing _playProc on a natural finish keeps Play and Stop from stopping a coroutine
		// that has already ended.
		_speed = 1.0f;
		
		_playProc = null;
	}
}
