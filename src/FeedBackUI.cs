/*
 * Singleton that places a pooled feedback object at the world point under a screen touch,
 * parenting it to this transform.
 */
using UnityEngine;

public class FeedBackUI : SingletonMonoBehaviour<FeedBackUI>
{
    private Transform _transform;
    private Ray _ray;
    private RaycastHit _hit;
    private Vector3 _touchPos;
    private CObject _feedObj;

    protected override void Awake()
    {
        base.Awake();
        _transform = transform;

    }


    public void SetFeedBackUI(Vector2 pos, Camera cam)
    {
        // A null camera drops the touch, so no feedback is shown.
        if (null == cam)
            return;

        _touchPos.x = pos.x;
        _touchPos.y = pos.y;
        _touchPos.z = 0f;
        _touchPos = cam.ScreenToWorldPoint(_touchPos);
        // Z is set to zero again after conversion so the object sits on the z=0 plane.
        _touchPos.z = 0f;

        _feedObj = ObjectPool.Instance.GetObject(POOL_NAME.FEEDBACK);

        if (null != _feedObj)
        {
            _feedObj.SetPosition(_touchPos, _transform);
            _feedObj = null;
        }
    }

    


    protected override void OnDestroy()
    {
        base.OnDestroy();

    }

}
