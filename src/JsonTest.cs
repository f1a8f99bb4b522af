/*
 * Feeds a fixed JSON text to LitJson's JsonMapper to fill a TestObj, then prints the mapped fields
 * through Debug.LogError. The JSON mixes value forms on purpose: booleans given as strings and as
 * numbers, a double given as a number and as a string, a repeated key, a null array and a quoted
 * number for a float field.
 */
using UnityEngine;

public class JsonTest : MonoBehaviour {
    void Awake() {
        
    }

    void Start() {
        // Key "f" appears twice and "f1" never does, so f1 gets no JSON value; "skills" is null
        // and "spoints" is the string "1".
        var tt1 = LitJson.JsonMapper.ToObject<TestObj>("{\r\n\t        \"b1\":\"0\",\r\n\t        \"b2\":\"1\",\r\n\t        \"b3\":\"False\",\r\n\t        \"b4\":\"tRue\",\r\n\t        \"b5\":0,\r\n\t        \"b6\":2,\r\n\t        \"i\":1,\r\n\t        \"d1\":1.2,\r\n\t        \"d2\":\"1.2\",\r\n\t        \"f\":1.3,\r\n\t        \"f\":\"1.3\",\r\n            \"skills\":null,\r\n            \"spoints\":\"1\"\r\n        }");
        Debug.LogError(tt1.ToString());
    }
    
}

/// <summary>
/// Plain field holder that is the mapping target for JsonMapper, which fills it by field name.
/// </summary>
public class TestObj
{
    public bool b1;
    public bool b2;
    public bool b3;
    public bool b4;
    public bool b5;
    public bool b6;
    public int i;
    public double d1;
    public double d2;
    public float f;
    public float f1;
    public int[] skills;
    public float spoints;

    public override string ToString()
    {
        // Prints the length of skills instead of its contents, and prints 0 when the array is
        // null.
        return "b1: " + b1 +
               ", b2: " + b2 +
               ", b3: " + b3 +
               ", b4: " + b4 +
               ", b5: " + b5 +
               ", b6: " + b6 +
               ", d1: " + d1 +
               ", d2: " + d2 +
               ", f: " + f +
               ", f1: " + f1 +
               ", i: " + i +
               ", spoints: " + spoints +
               ", skills.length: " + (skills == null ? 0 : skills.Length);
    }
}
