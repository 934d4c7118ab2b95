// Stand-in for Unity's UI and EventSystems: the gauge, the fill image and the pointer events the
// controls handle. Nothing is drawn; the host sends the pointer events itself.
namespace UnityEngine.UI {
    /// <summary>Keeps value inside minValue..maxValue, also when the range changes.</summary>
    public class Slider : MonoBehaviour {
        private float _minValue;
        private float _maxValue = 1;
        private float _value;

        public float minValue { get { return _minValue; } set { _minValue = value; this.value = _value; } }
        public float maxValue { get { return _maxValue; } set { _maxValue = value; this.value = _value; } }
        public float value { get { return _value; } set { _value = Mathf.Clamp(value, _minValue, _maxValue); } }
    }

    public class Image : MonoBehaviour {
        public Sprite sprite;
        public Color color;
    }
}

namespace UnityEngine.EventSystems {
    public class PointerEventData {
        public Vector2 position;
        public bool used { get; private set; }
        public void Use() { used = true; }
    }

    public interface IPointerDownHandler {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerExitHandler {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IDragHandler {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler {
        void OnEndDrag(PointerEventData eventData);
    }
}
