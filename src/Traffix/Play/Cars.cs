using GameHelper;
using UnityEngine;

namespace Traffix
{
    /// <summary>
    /// A car driving along its path. It waits behind the car ahead on the same path and at the
    /// path's light while that is not green; touching a car of another path wrecks both.
    /// </summary>
    public class Cars : MonoBehaviour
    {
        public float Speed = 3f;

        [Tooltip("Seconds of waiting before the driver gets angry.")]
        public float Patience = 8f;

        [Tooltip("Distance kept behind the car ahead.")]
        public float Gap = 1.4f;

        [Tooltip("Radius of the circle checked for crashes.")]
        public float Radius = 0.5f;

        [Tooltip("Child object showing the status animations.")]
        public Animator Status;

        private Path _path;
        private int _target;
        private float _waitTime;
        private bool _angry;
        private float _holdTime;
        private int _lastTapFrame;
        private QuickReference2D _references;
        private Color _color;

        public CarStatus CurrentCarStatus { get; private set; }

        public bool CanBeVIP { get; set; }

        /// <summary>
        /// Setting a path also resets the car for a new run, as cars come back from the pool.
        /// </summary>
        public Path CurrentPath
        {
            get
            {
                return _path;
            }
            set
            {
                _path = value;
                _target = 1;
                _waitTime = 0;
                _angry = false;
                CurrentCarStatus = CarStatus.Normal;
                Status.Play(Constant.Animations.CarStatus.Moving);
                SetColor(_color);
            }
        }

        void Awake()
        {
            _references = new QuickReference2D(gameObject);

            if (_references.spriteRenderer != null)
            {
                _color = _references.spriteRenderer.color;
            }
        }

        void Update()
        {
            if (CurrentCarStatus == CarStatus.Damaged || CheckCrash())
            {
                return;
            }

            Vector3 target = _path.Waypoints[_target].position;
            Vector3 dir = (target - transform.position).normalized;

            if (IsBlocked(dir))
            {
                Wait();
                return;
            }

            transform.position = Vector3.MoveTowards(transform.position, target, Speed * Time.deltaTime);
            transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);

            if (transform.position != target)
            {
                return;
            }

            if (_target < _path.Waypoints.Length - 1)
            {
                _target++;
                return;
            }

            EffectsManager.Instance.CreatePulse(transform.position, true);
            GameManager.Instance.OnCarFinish(this);
            GameManager.Instance.DestroyCar(this);
        }

        /// <summary>
        /// True while a car of the same path is ahead within Gap, or while the car stands on the
        /// stop waypoint of a light that is not green.
        /// </summary>
        bool IsBlocked(Vector3 dir)
        {
            if (_path.Light != null && !_path.Light.IsGreen && _target == _path.StopIndex + 1
                && transform.position == _path.Waypoints[_path.StopIndex].position)
            {
                return true;
            }

            foreach (var car in FindObjectsOfType<Cars>())
            {
                Vector3 offset = car.transform.position - transform.position;

                if (car != this && car.enabled && car._path == _path
                    && offset.magnitude < Gap && Vector3.Dot(offset, dir) > 0)
                {
                    return true;
                }
            }

            return false;
        }

        void Wait()
        {
            _waitTime += Time.deltaTime;

            if (_angry || _waitTime <= Patience)
            {
                return;
            }

            _angry = true;
            Status.Play(Constant.Animations.CarStatus.Waiting);
            EffectsManager.Instance.CreatePulse(transform.position, false);
            GameManager.Instance.OnCarAngry();
        }

        /// <summary>
        /// Wrecks this car and the first undamaged car of another path that it touches.
        /// </summary>
        bool CheckCrash()
        {
            var hits = Physics2D.CircleCastAll(transform.position, Radius, Vector2.zero, 0, GameManager.Instance.VehicleMask);

            foreach (var hit in hits)
            {
                var other = hit.collider.GetComponent<Cars>();

                if (other == null || other == this || !other.enabled
                    || other.CurrentCarStatus == CarStatus.Damaged || other._path == _path)
                {
                    continue;
                }

                bool vip = CurrentCarStatus == CarStatus.VIP || other.CurrentCarStatus == CarStatus.VIP;

                Wreck();
                other.Wreck();
                EffectsManager.Instance.CreatePulse((transform.position + other.transform.position) / 2, false);
                GameManager.Instance.OnCarHit();

                if (vip)
                {
                    GameManager.Instance.VIPCrashed();
                }

                return true;
            }

            return false;
        }

        void Wreck()
        {
            CurrentCarStatus = CarStatus.Damaged;
            Status.Play(Constant.Animations.CarStatus.Crashed);
            SetColor(Color.gray);
        }

        void SetColor(Color color)
        {
            if (_references.spriteRenderer != null)
            {
                _references.spriteRenderer.color = color;
            }
        }

        public void SetVIP()
        {
            CurrentCarStatus = CarStatus.VIP;
            Status.Play(Constant.Animations.CarStatus.VIP);
        }

        public void SetCountPoint(bool count)
        {
            Status.gameObject.SetActive(count);
        }

        public void TurnOff()
        {
            enabled = false;
        }

        /// <summary>
        /// Called each frame the player holds on this wreck; about a second of holding clears it.
        /// A missed frame starts the count again.
        /// </summary>
        public void TapDown()
        {
            if (_lastTapFrame != Time.frameCount - 1)
            {
                _holdTime = 0;
            }

            _lastTapFrame = Time.frameCount;
            _holdTime += Time.deltaTime;

            if (_holdTime >= 1f)
            {
                GameManager.Instance.DestroyCar(this);
            }
        }
    }
}
