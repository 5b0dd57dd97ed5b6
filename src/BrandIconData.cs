/*
 * Parses a server reply into brand entries. BrandIconData reads the status through the base
 * parser. On success, each element of the "lists" array becomes a BrandIconItem, which reads its
 * own string fields.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;


// 服务器返回数据的格式
public class BrandIconData : ModelBase {

    public List<BrandIconItem> lists = new List<BrandIconItem>();

    public BrandIconData()
    {

    }

    public BrandIconData(JsonData data) : base(data)
    {

    }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        if(status == ResultCode.SUCCESS)
        {
            // The list is replaced only on success. On any other status it keeps what it held,
            // which is empty for a new object.
            lists = new List<BrandIconItem>();
            rawdata = data["lists"];
            // An empty "lists" array leaves the new list empty.
            if(rawdata.Count > 0)
            {
                for(int i = 0; i < rawdata.Count; i++)
                {
                    lists.Add(new BrandIconItem(rawdata[i]));
                }
                
            } 
        }
    }
}

public class BrandIconItem : ModelBase {
    public string id;
    public string name;
    public string desc;
    public string title;
    public string image;
    public string albums;

    public BrandIconItem()
    {
    }
    public BrandIconItem(JsonData data) : base(data)
    {

    }

    public override void paraseData(JsonData data)
    {

        id = (string)data["id"];
        name = (string)data["name"];
        desc = (string)data["desc"];
        image = (string)data["image"];
        albums = (string)data["albums"];
        title = (string)data["title"];
        
    }
}
