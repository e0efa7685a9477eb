// Stand-in for Unity's engine: UnityEngine.UI.Slider (value kept between 0 and maxValue).
namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's Slider, this stub has no onValueChanged event and no settable minimum, which
    /// stays 0; setting value or maxValue only re-clamps the value.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class Slider : Selectable
    {
        float m_MinValue;
        float m_MaxValue = 1f;
        float m_Value;

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; m_Value = ClampValue(m_Value); }
        }

        public float value
        {
            get { return m_Value; }
            set { m_Value = ClampValue(value); }
        }

        float ClampValue(float input)
        {
            return Mathf.Clamp(input, m_MinValue, m_MaxValue);
        }
    }
}
