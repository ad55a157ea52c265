/*
 * Inspector attribute holding a min and max range and a step, which is -1 when no step is passed.
 */
using UnityEngine;

public class MinMaxAttribute : UnityEngine.PropertyAttribute {

    public float min;
    public float max;
    public float step;

    public MinMaxAttribute (float min, float max, float step = -1F) {
        this.min = min;
        this.max = max;
        this.step = step;
    }
}
