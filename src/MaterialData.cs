using System.Collections.Generic;

/// <summary>
/// A model's switchable parts: each part with its materials (or scenes) and their thumbnails.
/// </summary>
public class MaterialData
{
    public enum TYPE
    {
        MATERIAL = 601,
        SCENE = 602,
    }

    public class Mat
    {
        public string name;
        public string img;
    }

    public class PartData
    {
        public string name;
        public string title;
        public int type;
        public List<Mat> mats = new List<Mat>();
    }

    public List<PartData> parts = new List<PartData>();
}
