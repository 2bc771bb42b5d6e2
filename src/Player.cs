/*
 * Drives the player sprite: once Move is called, each frame it turns the object, either to a fixed
 * angle or eased toward a target's rotation, then moves it along its own down axis, so the
 * rotation steers it. Trigger contacts are sorted by layer and turned into events for whoever
 * subscribes. The crash event fires once until Respawn clears the flag. Other callers swap the
 * vehicle sprite, switch physics between kinematic and dynamic, and run the death animation on a
 * child renderer, which raises OnAfterDeathAnimation when it ends.
 */
using UnityEngine;

public class Player : MonoBehaviour {
    public delegate void OnPlayerDiedCallbackHandler (int crashedRoadIndex);

    public delegate void OnPlayerCrossFinishLineCallbackHandler ();

    public delegate void OnStopCameraCallbackHandler ();

    public delegate void OnTouchToiletCallbackHandler ();

    public delegate void OnInsideToiletBowlCallbackHandler ();

    public delegate void OnAfterDeathAnimationCallbackHandler ();

    public float degrees;
    public float moveSpeed = 2f;

    private const float ROTATE_SPEED = 50f;
    private Vector2 initialMoveDirection = Vector2.down;
    private Rigidbody2D _rg2D;
    private bool _move;
    private GameObject _objectToRotateTowards;
    private int _currentVehicleId = -1;
    private float _rotateSpeed = ROTATE_SPEED;
    private float _poopDropGravity = 1.25f;
    private bool _deathTriggered = false;
    private Sprite[] _deathAnimationSprites;
    private SpriteRenderer _playerRenderer;
    private SpriteRenderer _animationRenderer;
    private ParticleSystem _bubbleParticleSystem;
    private int _crashedRoadIndex;

    public event OnPlayerDiedCallbackHandler OnPlayerDied;

    public event OnAfterDeathAnimationCallbackHandler OnAfterDeathAnimation;

    public event OnPlayerCrossFinishLineCallbackHandler OnPlayerCrossFinishLine;

    public event OnStopCameraCallbackHandler OnStopCamera;

    public event OnTouchToiletCallbackHandler OnTouchToilet;

    public event OnInsideToiletBowlCallbackHandler OnInsideToiletBowl;

    private void Awake () {
        _rg2D = GetComponent<Rigidbody2D>();
        _rg2D.gravityScale = _poopDropGravity;
        _playerRenderer = GetComponent<SpriteRenderer>();
        // Needs a child named "AnimationRenderer" that has a SpriteRenderer, and a ParticleSystem
        // on this object or a child.
        _animationRenderer = transform.Find("AnimationRenderer").GetComponent<SpriteRenderer>();
        _bubbleParticleSystem = GetComponentInChildren<ParticleSystem>();
        _deathAnimationSprites = Resources.LoadAll<Sprite>(PoopDriverConfigs.deathAnimationPath);
    }

    private void Update () {
        if (_move) {
            if (_objectToRotateTowards == null) {
                transform.rotation = Quaternion.AngleAxis(degrees, Vector3.forward);
            }
            else {
                // Lerp's t is deltaTime * 50 and is clamped to 1. At 60 fps, t is about 0.83, so
                // each frame closes most of the remaining gap; at 50 fps or slower, t reaches 1
                // and the rotation snaps straight to the target.
                transform.rotation = Quaternion.Lerp(transform.rotation, _objectToRotateTowards.transform.rotation,
                    Time.deltaTime * _rotateSpeed);
            }

            // Translate works in local space by default, so the path follows the rotation set
            // above; the object covers moveSpeed units per second.
            transform.Translate(initialMoveDirection * Time.deltaTime * moveSpeed);
        }
    }

    private void OnTriggerEnter2D (Collider2D collider) {
        var layerNameIndex = collider.gameObject.layer;
        // NameToLayer returns -1 for an unknown layer name, and no object's layer is -1, so that
        // branch would never match.
        if (layerNameIndex == LayerMask.NameToLayer("Road")) {
            // The flag is set only when someone is subscribed, so a crash with no listener leaves
            // later crashes able to fire.
            if (OnPlayerDied != null && !_deathTriggered) {
                _deathTriggered = true;
                // The index of the road object among its parent's children, passed on so the
                // listener knows which road was hit.
                _crashedRoadIndex = collider.transform.GetSiblingIndex();
                OnPlayerDied(_crashedRoadIndex);
            }
        }
        else if (layerNameIndex == LayerMask.NameToLayer("Finish")) {
            if (OnPlayerCrossFinishLine != null) {
                OnPlayerCrossFinishLine();
            }
        }
        else if (layerNameIndex == LayerMask.NameToLayer("CameraStop")) {
            if (OnStopCamera != null) {
                OnStopCamera();
            }
        }
        else if (layerNameIndex == LayerMask.NameToLayer("TouchToilet")) {
            if (OnTouchToilet != null) {
                OnTouchToilet();
            }
        }
        else if (layerNameIndex == LayerMask.NameToLayer("WaterSplash")) {
            if (OnInsideToiletBowl != null) {
                _bubbleParticleSystem.Stop();
                _playerRenderer.enabled = false;
                OnInsideToiletBowl();
            }
        }
    }

    public void Move () {
        _move = true;
    }

    public void Stop () {
        _move = false;
    }

    public void RotateTowardsObject (GameObject go) {
        _objectToRotateTowards = go;
    }

    public void ResetPlayerDegrees () {
        degrees = 0.0f;
    }

    public void StartGravity () {
        _rg2D.isKinematic = false;
    }

    public void StopGravity () {
        _rg2D.isKinematic = true;
        _rg2D.velocity = Vector2.zero;
    }

    public void SetPlayerSprite (Sprite sprite) {
        _playerRenderer.sprite = sprite;

        // Know that we have a new sprite, recreate the collider
        Destroy(GetComponent<PolygonCollider2D>());
        // Unity builds a newly added PolygonCollider2D's shape from the sprite outline. Destroy is
        // deferred to the end of the frame, so the old and new colliders both exist until then.
        gameObject.AddComponent<PolygonCollider2D>();
    }

    // Need to wait for new sprite to be set before re-enabling
    public void EnablePlayerSpriteRenderer () {
        _playerRenderer.enabled = true;
    }

    public int GetCurrentVehicleId () {
        return _currentVehicleId;
    }

    public void SetCurrentVehicleId (int vehicleId) {
        _currentVehicleId = vehicleId;
    }

    public void Respawn () {
        // Clearing this lets the next Road contact raise OnPlayerDied again; degrees and the move
        // flag are left unchanged.
        _deathTriggered = false;
        transform.localPosition = Vector2.zero;
        transform.rotation = Quaternion.AngleAxis(0.0f, Vector3.forward);
        _bubbleParticleSystem.Play();
    }

    public void PlayDeathAnimation () {
        // Hide vehicle
        _playerRenderer.enabled = false;
        SimpleAnimationManager.Instance.PlaySimpleAnimation(_animationRenderer, _deathAnimationSprites,
            OnAfterDeathAnimationCallback);
    }

    public void StopParticleSystem () {
        _bubbleParticleSystem.Stop();
    }

    private void OnAfterDeathAnimationCallback () {
        // Forwards the end of the animation to OnAfterDeathAnimation subscribers.
        OnAfterDeathAnimation();
    }
}
