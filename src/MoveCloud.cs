/*
 * Moves a sprite diagonally every frame while movement is on. When it passes the limit for its
 * direction, it fades out, jumps to the start point for that direction, fades back in and moves
 * again. StartMove turns movement on and sets direction and speed. Stop cancels a running fade and
 * halts movement.
 */
using System.Collections;
using UnityEngine;

public class MoveCloud : MonoBehaviour
{
	private static Vector3 _dir = new Vector3(1.0f, -1.0f, 0.0f).normalized;
	private static Vector4 _limitPos = new Vector4(-265, 265, 135, -135);

	private Transform _transform;

	private bool _isMove;

	private Vector3 _currPos;

	public Vector3[] _startPoint;

	private float _moveDir = 1.0f;
	private float _speed = 1.0f;

	private UISprite _sprite;

	private IEnumerator _alphaProc;

	private void Awake()
	{
		_transform = transform;
		_sprite = _transform.GetComponent<UISprite>();
	}

	public void StartMove(bool moveDir, float speed)
	{
		if(null == _transform)
			return;
		
		_isMove = true;
		_sprite.alpha = 0.8f;

		if(moveDir)
		{
			_moveDir = 1.0f;
		}
		else
		{
			_moveDir = -1.0f;
		}

		_speed = speed;

	}

	public void Stop()
	{
		if(null != _alphaProc)
		{
			StopCoroutine(_alphaProc);
			_alphaProc = null;
		}

		_isMove = false;
	}

	private void Update()
	{
		if(_isMove)
		{
			_transform.Translate(_dir * _moveDir * _speed * Time.smoothDeltaTime);

			_currPos = _transform.localPosition;

			if(_moveDir > 0.0f)
			{
				// Forward motion runs right and down, so crossing the right (y) or bottom (w)
				// limit restarts from _startPoint[0]. Backward motion uses the left (x) and top
				// (z) limits and _startPoint[1].
				if(_currPos.x > _limitPos.y || _currPos.y < _limitPos.w)
				{
					_isMove = false;
					_alphaProc = AlphaProc(_startPoint[0]);
					StartCoroutine(_alphaProc);
				}
			}
			else
			{
				if(_currPos.x < _limitPos.x || _currPos.y > _limitPos.z)
				{
					_isMove = false;
					_alphaProc = AlphaProc(_startPoint[1]);
					StartCoroutine(_alphaProc);
				}
			}
		}
	}

	private IEnumerator AlphaProc(Vector3 startPoint)
	{
		float fs = 0.0f;

		while(fs < 1.0f)
		{
			// fs rises at twice the frame time, so each fade lasts about half a second.
			fs += Time.deltaTime * 2.0f;
			_sprite.alpha = Mathf.Lerp(0.8f, 0.0f, fs);
			yield return null;
		}

		_sprite.alpha = 0.0f;
		_transform.localPosition = startPoint;

		fs = 0.0f;

		while(fs < 1.0f)
		{
			fs += Time.deltaTime * 2.0f;
			_sprite.alpha = Mathf.Lerp(0.0f, 0.8f, fs);
			yield return null;
		}

		_sprite.alpha = 0.8f;
		_isMove = true;
		_alphaProc = null;
	}
}
