/*
 * Holds two unrelated helpers. CopyInitialConfigs has private methods that copy every TextAsset
 * under Resources/Config/Levels or Resources/Config/Quests into a directory as name.json files.
 * MathTools offers an integer grid coordinate with a bounds test, plus component-wise multiply and
 * divide and a rectangle check for Unity vectors.
 */
using System.IO;
using UnityEngine;

public class CopyInitialConfigs : MonoBehaviour
{
    private void Awake()
    {
    }
    
    /// <summary>
    /// path is joined to file names by plain concatenation, so it must end with a directory
    /// separator; an existing file is deleted first, so AppendAllText leaves exactly the asset's
    /// text.
    /// </summary>
    private void CopyLevelsConfig(string path)
    {
        Debug.Log("CopyLevelsConfig");
        var ObjCollection = Resources.LoadAll("Config/Levels", typeof(TextAsset));

        if (!Directory.Exists(path))
        {
            Debug.Log("CopyInitialConfigs : if(!Directory.Exists(path))");
            Directory.CreateDirectory(path);
        }

        foreach (var Obj in ObjCollection)
        {
            if (File.Exists(path + Obj.name + ".json"))
            {
                File.Delete(path + Obj.name + ".json");
            }

            File.AppendAllText(path + Obj.name + ".json", Obj.ToString());
        }
    }

    private void CopyQuestsConfig(string path)
    {
        Debug.Log("CopyQuestsConfig");
        var ObjCollection = Resources.LoadAll("Config/Quests", typeof(TextAsset));

        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        foreach (var Obj in ObjCollection)
        {
            if (File.Exists(path + Obj.name + ".json"))
            {
                File.Delete(path + Obj.name + ".json");
            }

            File.AppendAllText(path + Obj.name + ".json", Obj.ToString());
        }
    }
}

public static class MathTools
{
    public struct IntVector2
    {
        public int x, y;

        public IntVector2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public bool CheckBounds(int maxX, int maxY)
        {
            // Accepts 0 to maxX - 1 and 0 to maxY - 1: (2, 0) passes for maxX 3 and maxY 1, while
            // (3, 0) fails.
            return x >= 0 && y >= 0 && x < maxX && y < maxY;
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
        }
    }

    public static Vector3 TermwiseProduct(Vector3 v1, Vector3 v2)
    {
        return new Vector3(v1.x * v2.x, v1.y * v2.y, v1.z * v2.z);
    }

    public static Vector3 TermwiseDivision(Vector3 v1, Vector3 v2) //here is an alternative version if you need it
    {
        // Follows float rules, so a zero component in v2 gives infinity or NaN in that component
        // rather than throwing.
        return new Vector3(v1.x / v2.x, v1.y / v2.y, v1.z / v2.z);
    }

    public static bool CheckBounds(Vector2 min, Vector2 max, Vector2 pos)
    {
        // min is inclusive and max exclusive on both axes.
        return pos.x >= min.x && pos.x < max.x && pos.y >= min.y && pos.y < max.y;
    }
}
