// Stand-in for NaughtyAttributes: inspector attributes only, no editor behaviour.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        public string Text { get; }

        public ButtonAttribute(string text = null)
        {
            Text = text;
        }
    }

    /// <summary>Shows the member only while the named field, property or method is true.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class ShowIfAttribute : Attribute
    {
        public string Condition { get; }

        public ShowIfAttribute(string condition)
        {
            Condition = condition;
        }
    }

    /// <summary>Hides the member while the named field, property or method is true.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class HideIfAttribute : Attribute
    {
        public string Condition { get; }

        public HideIfAttribute(string condition)
        {
            Condition = condition;
        }
    }

    /// <summary>A Vector2 edited as a (min, max) range within the limits.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class MinMaxSliderAttribute : UnityEngine.PropertyAttribute
    {
        public float MinValue { get; }
        public float MaxValue { get; }

        public MinMaxSliderAttribute(float minValue, float maxValue)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }
    }
}
