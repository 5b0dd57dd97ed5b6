/*
 * Turns server JSON replies into typed result objects, and holds a small scene-object transform
 * record. ModelBase is the shared root. Its JsonData constructor calls the virtual paraseData, so
 * each subclass's override runs during construction. Reply classes first call base.paraseData to
 * read status, errcode and errmsg, then fill their own fields only when status equals
 * ResultCode.SUCCESS. Item classes override paraseData without calling the base, so they read
 * their own keys and keep status at -1. List replies build one item per element of the "lists"
 * array. LoginData, SwitchLoginData and AlbumItem pick which keys to read from PagesManager's
 * SDK_VERSION.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

using Object = UnityEngine.Object;

/// <summary>
/// Holds the scene name, object name and transform of one object, with position, rotation and scale
/// kept as comma-separated strings. It derives from UICoreEventParam directly, not from ModelBase,
/// so it has no status fields.
/// </summary>
public class XmlData : UICoreEventParam
{
    /// <summary>
    /// Carried by every constructor and returned by getParam(0), but toString leaves it out.
    /// </summary>
    public int version;
    public string scenename;
    public string objectname;
    public string position;
    public string rotation;
    public string scale;


    /// <summary>
    /// Starts from an identity-like transform: zero position and rotation, unit scale, version 1.
    /// </summary>
    public XmlData()
    {
        version = 1;
        scenename = "";
        objectname = "unknow";
        position = "0,0,0";
        rotation = "0,0,0";
        scale = "1,1,1";
    }

    /// <summary>
    /// Does not chain to the default constructor. With a null argument it returns early, leaving
    /// version at 0 and every string null rather than at the defaults above.
    /// </summary>
    public XmlData(XmlData other)
    {
        if (other == null)
            return;
        version = other.version;
        scenename = other.scenename;
        objectname = other.objectname;
        position = other.position;
        rotation = other.rotation;
        scale = other.scale;

    }


    /// <summary>
    /// Requires all six keys. version must be a JSON int and the rest JSON strings, because the
    /// explicit LitJson casts accept only that exact type.
    /// </summary>
    public XmlData(JsonData data)
    {
        version = (int)data["version"];
        scenename = (string)data["scenename"];
        objectname = (string)data["objectname"];
        position = (string)data["position"];
        rotation = (string)data["rotation"];
        scale = (string)data["scale"];
    }

    /// <summary>
    /// Index order matches field order: 0 version, 1 scenename, 2 objectname, 3 position, 4
    /// rotation, 5 scale. Any other index, negative included, yields null.
    /// </summary>
    public override object getParam(int idx)
    {
        switch (idx)
        {
            case 0:
                return version;
            case 1:
                return scenename;
            case 2:
                return objectname;
            case 3:
                return position;
            case 4:
                return rotation;
            case 5:
                return scale;
        }

        return null;
    }


    /// <summary>
    /// Joins five fields with ';' and skips version. The default instance gives
    /// ";unknow;0,0,0;0,0,0;1,1,1", with an empty leading field because scenename is "". Because
    /// ';' also separates fields here, a name that contains ';' cannot be split back into the same
    /// parts.
    /// </summary>
    public string toString()
    {
        string newData = scenename + ';' + objectname + ';' + position + ';' + rotation + ';' + scale;
        return newData;
    }


}



/// <summary>
/// Reply holding a login record under "data" plus "from" and "to" strings. Where the token ends up
/// depends on SDK_VERSION.
/// </summary>
public class SwitchLoginData : ModelBase
{
    public string from;
    public string to;
    public LoginData data;
    public string token;
    public SwitchLoginData() : base()
    {

    }

    public SwitchLoginData(JsonData data) : base(data)
    {
    }

    /// <summary>
    /// The base call sets status first, so the branch below sees this reply's own status. When
    /// status is not SUCCESS, from, to, data and token stay null.
    /// </summary>
    public override void paraseData(JsonData data)
    {
        base.paraseData(data);

        if (status == ResultCode.SUCCESS)
        {
            from = (string)data["from"];
            to = (string)data["to"];
            // Built with the parameterless LoginData constructor, so its own status stays -1 and
            // token starts as "". Only the fields below are filled from the nested object.
            this.data = new LoginData();
            JsonData userdata = data["data"];

            // Only SDK_VERSION exactly 100 takes the flat-field path. Every other value, lower or
            // higher, takes the ProfileItem path.
            if (PagesManager.GetOne().SDK_VERSION == 100)
            {
                this.data.id = (string)userdata["id"];
                this.data.photo = (string)userdata["photo"];
                this.data.name = (string)userdata["name"];
                this.data.invite = (string)userdata["invite"];
                this.data.email = (string)userdata["email"];
                this.data.belong = (string)userdata["belong"];
                this.data.token = (string)userdata["token"];
                // "type" is sent as a string, so it is cast to string and then parsed. A
                // non-numeric value such as "a" makes int.Parse throw out of the constructor.
                this.data.type = int.Parse((string)userdata["type"]);
            }
            else
            {
                // On this path the token is read from the top-level reply, not from the nested
                // user object, and it is stored on this reply. data.token keeps the "" from the
                // LoginData constructor.
                this.data.data = new ProfileItem(userdata);
                this.token = (string)data["token"];
            }
        }
    }

}

/// <summary>
/// Reply with scalar fields read from the top level, plus two parallel string arrays "images" and
/// "urls".
/// </summary>
public class StartAdvData : ModelBase
{


    public int id;
    public int duration;
    public int play;
    public string title;
    public string provide;
    public List<string> images;
    public List<string> urls;

    public StartAdvData() : base()
    {

    }

    public StartAdvData(JsonData data) : base(data)
    {
    }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        if (status == ResultCode.SUCCESS)
        {
            // id, duration and play must be JSON ints. title and provide must be strings.
            id = (int)data["id"];
            duration = (int)data["duration"];
            play = (int)data["play"];
            title = (string)data["title"];
            provide = (string)data["provide"];
            JsonData imageurls = data["images"];
            JsonData linkurls = data["urls"];

            // Both lists are created fresh on each successful parse. On any other status they stay
            // null, because this class has no initializer for them.
            images = new List<string>();
            urls = new List<string>();
            for (int i = 0; i < imageurls.Count; i++)
            {
                images.Add((string)imageurls[i]);
            }
            for (int i = 0; i < linkurls.Count; i++)
            {
                urls.Add((string)linkurls[i]);
            }

        }
    }

}

/// <summary>
/// Reply that carries only the ModelBase fields. On success nothing beyond status, errcode, errmsg
/// and rawdata is filled.
/// </summary>
public class BannerData : ModelBase
{

    public BannerData() : base()
    {

    }

    public BannerData(JsonData data) : base(data)
    {
    }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        switch (status)
        {
            case ResultCode.SUCCESS:
                break;
        }
    }
}

/// <summary>
/// Reply whose "lists" array holds AlbumItem objects. Each AlbumItem in turn holds its own nested
/// ItemInfo list.
/// </summary>
public class AlbumListData : ModelBase
{

    /// <summary>
    /// Field initializers run before the base constructor calls paraseData. So when status is not
    /// SUCCESS, callers get this empty list, not null.
    /// </summary>
    public List<AlbumItem> lists = new List<AlbumItem>();

    public AlbumListData() : base()
    {

    }

    public AlbumListData(JsonData data) : base(data)
    {
    }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        switch (status)
        {
            case ResultCode.SUCCESS:
                // A new list replaces the old one, so parsing twice does not add duplicates.
                lists = new List<AlbumItem>();

                // This overwrites the rawdata the base set. It is the same "lists" node whenever
                // that key exists, and if the key is missing the indexer fails here.
                rawdata = data["lists"];
                if (rawdata.Count > 0)
                {
                    for (int i = 0; i < rawdata.Count; i++)
                    {
                        lists.Add(new AlbumItem(rawdata[i]));
                    }
                }
                break;
        }
    }
}


/// <summary>
/// Same parsing pattern as AlbumListData, but each "lists" element becomes a flat ItemInfo.
/// </summary>
public class AlbumData : ModelBase
{


    public List<ItemInfo> lists = new List<ItemInfo>();

    public AlbumData() : base()
    {

    }

    public AlbumData(JsonData data) : base(data) { }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        switch (status)
        {
            case ResultCode.SUCCESS:
                lists = new List<ItemInfo>();

                rawdata = data["lists"];
                if (rawdata.Count > 0)
                {
                    for (int i = 0; i < rawdata.Count; i++)
                    {
                        lists.Add(new ItemInfo(rawdata[i]));
                    }
                }
                break;
        }
    }


}

/// <summary>
/// Adv is a plain holder with public fields and no parser of its own.
/// </summary>
public class AdvData : ModelBase
{

    public class Adv
    {
        public string id;
        public string title;
        public string provide;
        public List<string> images;
        public List<string> urls;

        public Adv()
        {
        }
    }

    public List<Adv> list;

    public AdvData() : base()
    {

    }

    public AdvData(JsonData data) : base(data) { }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        switch (status)
        {
            case ResultCode.SUCCESS:
                list = new List<Adv>();
                break;
        }
    }
}

/// <summary>
/// Reply that carries only the ModelBase fields.
/// </summary>
public class AddHitData : ModelBase
{

    public AddHitData() : base()
    {

    }
    /// <summary>
    /// Sets status, errcode and errmsg directly without any JSON, for results built in code.
    /// </summary>
    public AddHitData(int s, int e, String msg) : base(s, e, msg)
    {

    }

    public AddHitData(JsonData data) : base(data) { }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        switch (status)
        {
            case ResultCode.SUCCESS:
                break;
        }
    }
}

/// <summary>
/// Reply that carries only the ModelBase fields. The success case adds nothing.
/// </summary>
public class AddFavData : ModelBase
{

    public AddFavData() : base()
    {

    }

    public AddFavData(JsonData data) : base(data) { }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        switch (status)
        {
            case ResultCode.SUCCESS:
                break;
        }
    }
}

/// <summary>
/// Reply whose "lists" elements each become a BrandItem, one per array element, in array order.
/// </summary>
public class BrandListData : ModelBase
{


    public List<BrandItem> lists = new List<BrandItem>();

    public BrandListData() : base()
    {

    }

    public BrandListData(JsonData data) : base(data) { }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        switch (status)
        {
            case ResultCode.SUCCESS:
                lists = new List<BrandItem>();

                rawdata = data["lists"];
                if (rawdata.Count > 0)
                {
                    for (int i = 0; i < rawdata.Count; i++)
                    {
                        lists.Add(new BrandItem(rawdata[i]));
                    }
                }
                break;
        }
    }


}

/// <summary>
/// Reply whose "lists" elements each become an ItemInfo. Failed replies keep the empty list from
/// the initializer.
/// </summary>
public class BrandData : ModelBase
{

    public List<ItemInfo> lists = new List<ItemInfo>();

    public BrandData() : base()
    {

    }

    public BrandData(JsonData data) : base(data)
    {
    }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        switch (status)
        {
            case ResultCode.SUCCESS:
                lists = new List<ItemInfo>();

                rawdata = data["lists"];
                if (rawdata.Count > 0)
                {
                    for (int i = 0; i < rawdata.Count; i++)
                    {
                        lists.Add(new ItemInfo(rawdata[i]));
                    }
                }
                break;
        }
    }


}

/// <summary>
/// Reply with a single brand under "data". Until a successful parse, data is an empty BrandItem
/// rather than null.
/// </summary>
public class BrandInfoData : ModelBase
{


    public BrandItem data = new BrandItem();

    public BrandInfoData() : base()
    {

    }

    public BrandInfoData(JsonData data) : base(data) { }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        switch (status)
        {
            case ResultCode.SUCCESS:
                // The base has already pointed rawdata at this same "data" node, unless "lists"
                // was also present.
                this.data = new BrandItem(data["data"]);
                break;
        }
    }


}

/// <summary>
/// Reply that carries only the ModelBase fields.
/// </summary>
public class DelDiyData : ModelBase
{

    public DelDiyData() : base()
    {

    }

    public DelDiyData(JsonData data) : base(data) { }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        switch (status)
        {
            case ResultCode.SUCCESS:
                break;
        }
    }


}

/// <summary>
/// Reply that carries only the ModelBase fields. Callers check status or errcode.
/// </summary>
public class CheckData : ModelBase
{

    public CheckData() : base()
    {

    }

    public CheckData(JsonData data) : base(data) { }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        switch (status)
        {
            case ResultCode.SUCCESS:
                break;
        }
    }


}

/// <summary>
/// Reply whose "lists" elements each become a CategoryItem.
/// </summary>
public class CategoryData : ModelBase
{


    public List<CategoryItem> lists = new List<CategoryItem>();

    public CategoryData() : base()
    {
    }

    public CategoryData(JsonData data) : base(data)
    {
    }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        switch (status)
        {
            case ResultCode.SUCCESS:
                lists = new List<CategoryItem>();

                rawdata = data["lists"];
                if (rawdata.Count > 0)
                {
                    for (int i = 0; i < rawdata.Count; i++)
                    {
                        lists.Add(new CategoryItem(rawdata[i]));
                    }
                }
                break;
        }
    }
}

/// <summary>
/// Despite the name, "lists" here is a single JSON object parsed into one ItemInfo, not an array.
/// </summary>
public class ItemData : ModelBase
{
    /// <summary>
    /// This empty ItemInfo, with status -1, is what callers see when status is not SUCCESS.
    /// </summary>
    public ItemInfo lists = new ItemInfo();

    public ItemData() : base(){

    }

    public ItemData(JsonData data) : base(data)
    {
    }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        switch (status)
        {
            case ResultCode.SUCCESS:
                // The node is handed straight to ItemInfo, so it must be an object carrying every
                // key ItemInfo requires.
                rawdata = data["lists"];
                lists = new ItemInfo(rawdata);
                
                break;
        }
    }


}

/// <summary>
/// Reply that carries only the ModelBase fields.
/// </summary>
public class InteriorShowData : ModelBase
{

    public InteriorShowData() : base()
    {

    }

    public InteriorShowData(JsonData data) : base(data)
    {
    }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        switch (status)
        {
            case ResultCode.SUCCESS:
                break;
        }
    }


}

/// <summary>
/// Reply that carries only the ModelBase fields. No list is parsed on success.
/// </summary>
public class InteriorListData : ModelBase
{

    public InteriorListData() : base()
    {

    }

    public InteriorListData(JsonData data) : base(data)
    {
    }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        switch (status)
        {
            case ResultCode.SUCCESS:
                break;
        }
    }


}

/// <summary>
/// Reply that carries only the ModelBase fields.
/// </summary>
public class InteriorData : ModelBase
{

    public InteriorData() : base()
    {

    }

    public InteriorData(JsonData data) : base(data) { }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        switch (status)
        {
            case ResultCode.SUCCESS:
                break;
        }
    }


}

/// <summary>
/// Reply whose "lists" elements each become an ItemInfo.
/// </summary>
public class HotlistData : ModelBase
{


    public List<ItemInfo> lists = new List<ItemInfo>();

    public HotlistData() : base()
    {

    }

    public HotlistData(JsonData data) : base(data) { }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        switch (status)
        {
            case ResultCode.SUCCESS:
                // Here rawdata is read before the list is replaced. The order has no effect
                // because neither step depends on the other.
                rawdata = data["lists"];
                lists = new List<ItemInfo>();
                if (rawdata.Count > 0)
                {
                    for (int i = 0; i < rawdata.Count; i++)
                    {
                        lists.Add(new ItemInfo(rawdata[i]));
                    }
                }
                break;
        }
    }


}

/// <summary>
/// Reply that carries only the ModelBase fields.
/// </summary>
public class GetHitsData : ModelBase
{

    public GetHitsData() : base()
    {

    }

    public GetHitsData(JsonData data) : base(data) { }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        switch (status)
        {
            case ResultCode.SUCCESS:
                break;
        }
    }


}

/// <summary>
/// Reply whose "lists" elements each become an ItemInfo, one per element.
/// </summary>
public class GetFavData : ModelBase
{


    public List<ItemInfo> lists = new List<ItemInfo>();

    public GetFavData() : base()
    {

    }

    public GetFavData(JsonData data) : base(data) { }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        switch (status)
        {
            case ResultCode.SUCCESS:
                rawdata = data["lists"];
                lists = new List<ItemInfo>();
                if (rawdata.Count > 0)
                {
                    for (int i = 0; i < rawdata.Count; i++)
                    {
                        lists.Add(new ItemInfo(rawdata[i]));
                    }
                }
                break;
        }
    }


}

/// <summary>
/// Reply that carries only the ModelBase fields. It can also be built from status, errcode and
/// message values.
/// </summary>
public class FuncDotData : ModelBase
{

    public FuncDotData() : base()
    {

    }

    public FuncDotData(int s, int e, String msg) : base(s, e, msg)
    {

    }

    public FuncDotData(JsonData data) : base(data) { }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        switch (status)
        {
            case ResultCode.SUCCESS:
                break;
        }
    }


}

/// <summary>
/// Reply that carries only the ModelBase fields.
/// </summary>
public class ForgetData : ModelBase
{

    public ForgetData() : base()
    {

    }

    public ForgetData(JsonData data) : base(data) { }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        switch (status)
        {
            case ResultCode.SUCCESS:
                break;
        }
    }


}

/// <summary>
/// Reply whose "lists" elements each become a DIYItem.
/// </summary>
public class DIYInfo : ModelBase
{


    public List<DIYItem> lists = new List<DIYItem>();

    public DIYInfo() : base()
    {

    }

    public DIYInfo(JsonData data) : base(data)
    {
    }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        switch (status)
        {
            case ResultCode.SUCCESS:
                lists = new List<DIYItem>();

                rawdata = data["lists"];
                if (rawdata.Count > 0)
                {
                    for (int i = 0; i < rawdata.Count; i++)
                    {
                        lists.Add(new DIYItem(rawdata[i]));
                    }
                }
                break;
        }
    }
}


/// <summary>
/// Reply whose "lists" elements each become an ItemInfo.
/// </summary>
public class ListsData : ModelBase
{


    public List<ItemInfo> lists = new List<ItemInfo>();

    public ListsData() : base()
    {

    }

    public ListsData(JsonData data) : base(data) { }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        switch (status)
        {
            case ResultCode.SUCCESS:
                lists = new List<ItemInfo>();
                rawdata = data["lists"];
                // With no Count guard, an empty array simply skips the loop and leaves the list
                // empty.
                for (int i = 0; i < rawdata.Count; i++)
                {
                    lists.Add(new ItemInfo(rawdata[i]));
                }
                break;
        }
    }


}

/// <summary>
/// Reply whose "lists" elements each become an ItemInfo.
/// </summary>
public class LibraryData : ModelBase
{


    public List<ItemInfo> lists = new List<ItemInfo>();

    public LibraryData() : base()
    {

    }

    public LibraryData(JsonData data) : base(data) { }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        switch (status)
        {
            case ResultCode.SUCCESS:
                rawdata = data["lists"];
                lists = new List<ItemInfo>();
                if(rawdata.Count > 0)
                {
                    for(int i = 0; i < rawdata.Count; i ++)
                    {
                        lists.Add(new ItemInfo(rawdata[i]));
                    }
                }
                break;
        }
    }


}

/// <summary>
/// Reply giving a version number and a path string on success.
/// </summary>
public class LanguageData : ModelBase
{
    public string path;
    public int version;

    public LanguageData() : base()
    {

    }

    public LanguageData(JsonData data) : base(data) { }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        switch (status)
        {
            case ResultCode.SUCCESS:
                // version must be a JSON int. A numeric string would make the cast throw.
                version = (int)data["version"];
                path = (string)data["path"];
                break;
        }
    }


}

/// <summary>
/// Reply whose "lists" elements each become an ItemInfo.
/// </summary>
public class NewlistData : ModelBase
{

    public List<ItemInfo> lists = new List<ItemInfo>();

    public NewlistData() : base()
    {

    }

    public NewlistData(JsonData data) : base(data) { }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        switch (status)
        {
            case ResultCode.SUCCESS:
                lists = new List<ItemInfo>();


                
                rawdata = data["lists"];

                for(int i = 0; i < rawdata.Count; i ++)
                {
                    lists.Add(new ItemInfo(rawdata[i]));
                }

                
                
                break;
        }
    }


}

/// <summary>
/// Reply whose "lists" elements each become an ItemInfo.
/// </summary>
public class MyListData : ModelBase
{


    public List<ItemInfo> lists = new List<ItemInfo>();

    public MyListData() : base()
    {

    }

    public MyListData(JsonData data) : base(data) { }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        switch (status)
        {
            case ResultCode.SUCCESS:
                lists = new List<ItemInfo>();

                rawdata = data["lists"];
                for (int i = 0; i < rawdata.Count; i++)
                {
                    lists.Add(new ItemInfo(rawdata[i]));
                }
                break;
        }
    }


}

/// <summary>
/// Reply whose "lists" elements each become a DIYItem, with the same pattern as DIYInfo.
/// </summary>
public class MyDiyData : ModelBase
{


    public List<DIYItem> lists = new List<DIYItem>();

    public MyDiyData() : base()
    {

    }

    public MyDiyData(JsonData data) : base(data) { }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        switch (status)
        {
            case ResultCode.SUCCESS:
                lists = new List<DIYItem>();

                rawdata = data["lists"];
                for (int i = 0; i < rawdata.Count; i++)
                {
                    lists.Add(new DIYItem(rawdata[i]));
                }
                break;
        }
    }


}

/// <summary>
/// Reply that carries only the ModelBase fields. It can also be built directly from status, errcode
/// and message.
/// </summary>
public class LoginoutData : ModelBase
{

    public LoginoutData() : base()
    {

    }

    public LoginoutData(int s, int e, String msg) : base(s, e, msg)
    {

    }

    public LoginoutData(JsonData data) : base(data) { }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        switch (status)
        {
            case ResultCode.SUCCESS:
                break;
        }
    }


}

/// <summary>
/// Login reply. With SDK_VERSION 100 it reads flat user fields, which are marked Obsolete.
/// Otherwise it reads a ProfileItem from the same object. token is filled on both paths.
/// </summary>
public class LoginData : ModelBase
{
    [Obsolete]
    public int type;
    [Obsolete]
    public string id;
    [Obsolete]
    public string photo;
    [Obsolete]
    public string name;
    [Obsolete]
    public string invite;
    [Obsolete]
    public string email;
    [Obsolete]
    public string belong;
    /// <summary>
    /// Read from "token" on both paths, so it is the one field both layouts share.
    /// </summary>
    public string token;

    /// <summary>
    /// Replaced on the ProfileItem path. On the flat path it stays this empty profile, whose id is
    /// 0.
    /// </summary>
    public ProfileItem data = new ProfileItem();

    /// <summary>
    /// These defaults exist only for objects built in code. The JsonData constructor below skips
    /// them, so a failed reply leaves token and id null and type 0.
    /// </summary>
    public LoginData() : base()
    {
        token = "";
        id = "";
        type = 1;
    }

    public LoginData(JsonData data) : base(data)
    {
    }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);

        if (status == ResultCode.SUCCESS)
        {
            // The flat path reads eight required keys from the top level. The other path hands the
            // whole reply to ProfileItem, so the reply itself must carry every profile key.
            if (PagesManager.GetOne().SDK_VERSION == 100)
            {
                id = (string)data["id"];
                photo = (string)data["photo"];
                name = (string)data["name"];
                invite = (string)data["invite"];
                email = (string)data["email"];
                belong = (string)data["belong"];
                token = (string)data["token"];
                // type arrives as a string, so a value like "2" parses to 2. An empty or
                // non-numeric string throws.
                type = int.Parse((string)data["type"]);
            }
            else
            {
                // ProfileItem's override does not call base.paraseData, so this.data.status stays
                // -1 even though the reply succeeded.
                this.data = new ProfileItem(data);
                token = (string)data["token"];
            }
        }
    }
}

/// <summary>
/// Root of every model. Its fields carry the reply header. Both parameterless and explicit
/// constructors exist for results built in code, and the JsonData constructor starts parsing
/// through the virtual paraseData.
/// </summary>
public class ModelBase : UICoreEventParam
{
    /// <summary>
    /// Set by the base parser to the "lists" node, or else to the "data" node. Many list subclasses
    /// then reassign it to "lists". It stays null on item classes.
    /// </summary>
    public JsonData rawdata;
    /// <summary>
    /// -1 marks an object whose header was never read. Item objects keep this value because their
    /// parsers skip the base.
    /// </summary>
    public int status = -1;
    public int errcode = -1;
    public string errmsg = "";

    public ModelBase()
    {
        status = -1;
        errcode = -1;
        errmsg = "";
    }
    public ModelBase(int s, int e, String msg)
    {
        status = s;
        errcode = e;
        errmsg = msg;
    }

    /// <summary>
    /// Calls the virtual method from the constructor, so the most-derived override runs. That
    /// override sees field initializers already applied but its own constructor body not yet run.
    /// </summary>
    public ModelBase(JsonData data)
    {
        paraseData(data);
    }
    /// <summary>
    /// Passes each key and value pair, in dictionary order, to setParam, which this class inherits.
    /// An empty dictionary does nothing.
    /// </summary>
    public virtual void paraseData(Dictionary<string, string> kvs)
    {
        var keys = kvs.Keys;
        foreach (var key in keys)
        {
            setParam(key, kvs[key]);
        }
    }

    /// <summary>
    /// status, errcode and errmsg are required in every reply parsed this way, and the first two
    /// must be JSON ints.
    /// </summary>
    public virtual void paraseData(JsonData data)
    {
        status = (int)data["status"];
        errcode = (int)data["errcode"];
        errmsg = (string)data["errmsg"];

        // 兼容lists写法
        if (data.ContainsKey("lists"))
        {
            // When both "lists" and "data" are present, "lists" wins and "data" is not stored in
            // rawdata.
            rawdata = data["lists"];
        }
        else if (data.ContainsKey("data"))
        {
            // If neither key exists, rawdata keeps its earlier value, which is null for a new
            // object.
            rawdata = data["data"];
        }
    }


    /// <summary>
    /// Maps a numeric error code to localized text from MultiLang. For example, 7 looks up
    /// "errcode/err-password".
    /// </summary>
    public static string ErrCodeToString(int errcode)
    {
        string result = "";
        switch (errcode)
        {
            case 0:
                result = MultiLang.text("errcode/success");
                break;
            case 1:
                result = MultiLang.text("errcode/err-parameters");
                break;
            case 2:
                result = MultiLang.text("errcode/err-token");
                break;
            case 3:
                result = MultiLang.text("errcode/err-format");
                break;
            case 4:
                result = MultiLang.text("errcode/err-email-not-exist");
                break;
            case 5:
                result = MultiLang.text("errcode/err-user-not-exist");
                break;
            case 6:
                result = MultiLang.text("errcode/err-account");
                break;
            case 7:
                result = MultiLang.text("errcode/err-password");
                break;
            case 8:
                result = MultiLang.text("errcode/err-timeout");
                break;
            case 9:
                result = MultiLang.text("errcode/err-network");
                break;
            case 10:
                result = MultiLang.text("errcode/err-server-forbidden");
                break;
            case 11:
                result = MultiLang.text("errcode/err-already-exist");
                break;
            case 12:
                result = MultiLang.text("errcode/err-already-delete");
                break;
            case 15:
                result = MultiLang.text("errcode/err-freeze");
                break;
            case 16:
                result = MultiLang.text("errcode/err-invitecode");
                break;

            // Codes 13 and 14, negatives, and anything above 16 all share this generic message.
            default:
                result = MultiLang.text("errcode/err-others");
                break;
        }

        return result;
    }
    

    /// <summary>
    /// Indexes public instance fields declared on the runtime class itself, so inherited status,
    /// errcode, errmsg and rawdata are excluded. For a LanguageData, path and version are the only
    /// two candidates.
    /// </summary>
    public override object getParam(int idx)
    {
        Type type = GetType();
        var fields = type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly);
        // An out-of-range index returns an empty string, unlike XmlData, which returns null.
        if (idx < 0 || idx >= fields.Length)
            return "";
        return fields[idx].GetValue(this);
    }
}

/// <summary>
/// One catalog entry. Most keys are required. price, size, _struct and material are read only when
/// present, and otherwise stay null.
/// </summary>
public class ItemInfo : ModelBase
{
    /// <summary>
    /// WEB with value 4 is the only named value, which callers can compare against.
    /// </summary>
    public enum TYPE
    {
        WEB = 4,
    }

    public string id;
    public string image_name;
    public string image_id;
    public string crc;
    public string linktype;
    public string category;
    public string category_full;
    public string brand_id;
    public string vendor_id;
    public string brand_name;
    public string fav_count;
    public string view_count;
    public string title;
    public string weburl;
    public string desc;
    public Boolean has_anim;
    public Boolean has_mat;
    public Boolean is_Top;
    public Boolean is_3D;
    public Boolean is_New;
    public string price;
    public string size;
    public string _struct;
    public string material;
    public string originaddr;
    public int meta_type;
    public string meta;
    /// <summary>
    /// Initialized at declaration, so the lists exist before the base constructor calls paraseData
    /// below.
    /// </summary>
    public List<string> image_urls = new List<string>();
    public List<string> bigimage_urls = new List<string>();

    public ItemInfo() : base()
    {

    }

    public ItemInfo(JsonData data) : base(data)
    {
    }

    /// <summary>
    /// Does not call base.paraseData, so this object's status, errcode and errmsg keep their
    /// initial values.
    /// </summary>
    public override void paraseData(JsonData data)
    {
        id = (string)data["id"];
        image_name = (string)data["image_name"];
        image_id = (string)data["image_id"];
        linktype = (string)data["linktype"];
        category = (string)data["category"];
        category_full = (string)data["category_full"];
        fav_count = (string)data["fav_count"];
        view_count = (string)data["view_count"];
        // These five flags must be JSON booleans. A 0 or 1, or a "true" string, fails the cast.
        has_anim = (bool)data["has_anim"];
        has_mat = (bool)data["has_mat"];
        is_Top = (bool)data["is_Top"];
        is_3D = (bool)data["is_3D"];
        is_New = (bool)data["is_New"];
        title = (string)data["title"];
        weburl = (string)data["weburl"];
        desc = (string)data["desc"];
        brand_id = (string)data["brand_id"];
        vendor_id = (string)data["vendor_id"];
        brand_name = (string)data["brand_name"];
        originaddr = (string)data["originaddr"];
        // meta_type arrives as a string and is parsed. For example, "3" gives 3, while an empty
        // string throws.
        meta_type = int.Parse((string)data["meta_type"]);
        meta = (string)data["meta"];

        if (data.ContainsKey("price"))
        {
            price = (string)data["price"];
        }

        if (data.ContainsKey("size"))
        {
            size = (string)data["size"];
        }

        if (data.ContainsKey("_struct"))
        {
            _struct = (string)data["_struct"];
        }

        if (data.ContainsKey("material"))
        {
            material = (string)data["material"];
        }


        // Both lists are cleared first, so calling paraseData again on the same object replaces
        // the URLs instead of appending to them.
        image_urls.Clear();
        bigimage_urls.Clear();
        JsonData uriList = data["image_urls"];
        if (uriList.Count > 0)
        {
            for (int i = 0; i < uriList.Count; i++)
            {
                image_urls.Add((string)uriList[i]);
            }
        }

        JsonData bigUriList = data["bigimage_urls"];
        if (bigUriList.Count > 0)
        {
            for (int i = 0; i < bigUriList.Count; i++)
            {
                bigimage_urls.Add((string)bigUriList[i]);
            }
        }
    }
}

/// <summary>
/// Album entry with scalar fields, optional author fields, and its own nested "lists" array of
/// ItemInfo.
/// </summary>
public class AlbumItem : ModelBase
{
    public string id;
    public string brand;
    public string category;
    public string album;
    public string title;
    public string subtitle;
    public string image;
    public string desc;
    public string star;
    public string target;
    public string author_id;
    public string author_pic;
    public string author_site;
    public string author_addr;

    public List<ItemInfo> lists = new List<ItemInfo>();

    public AlbumItem() : base()
    {

    }

    public AlbumItem(JsonData data) : base(data)
    {
    }

    public override void paraseData(JsonData data)
    {
        id = (string)data["id"];
        brand = (string)data["brand"];
        category = (string)data["category"];
        album = (string)data["album"];
        title = (string)data["title"];
        subtitle = (string)data["subtitle"];
        image = (string)data["image"];
        desc = (string)data["desc"];
        star = (string)data["star"];
        // The author and target keys are read only when SDK_VERSION is above 100. At 100 or below
        // they stay null, even if present.
        if (PagesManager.GetOne().SDK_VERSION > 100)
        {
            target = (string)data["target"];
            author_id = (string)data["author_id"];
            author_pic = (string)data["author_pic"];
            author_site = (string)data["author_site"];
            author_addr = (string)data["author_addr"];
        }
        // Cleared before refilling, so re-parsing the same object does not duplicate entries.
        lists.Clear();

        JsonData itemArray = data["lists"];
        for (int i = 0; i < itemArray.Count; i++)
        {
            lists.Add(new ItemInfo(itemArray[i]));
        }

    }
}

/// <summary>
/// Vendor record. Every key is required, and brand_count must be a JSON int.
/// </summary>
public class VendorItem : ModelBase
{

    public string id;
    public string name;
    public string desc;
    public string image;
    public string url;
    public int brand_count;

    public VendorItem() : base()
    {

    }

    public VendorItem(JsonData data) : base(data)
    {
    }

    public override void paraseData(JsonData data)
    {
        id = (string)data["id"];
        name = (string)data["name"];
        desc = (string)data["desc"];
        image = (string)data["image"];
        url = (string)data["url"];
        brand_count = (int)data["brand_count"];
    }
}

/// <summary>
/// Reply with one vendor under "data". Unlike BrandInfoData, data stays null when status is not
/// SUCCESS.
/// </summary>
public class VendorInfoData : ModelBase
{
    public VendorItem data;

    public VendorInfoData() : base()
    {

    }

    public VendorInfoData(JsonData data) : base(data) { }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);

        if (status == ResultCode.SUCCESS)
        {
            this.data = new VendorItem(data["data"]);
        }
    }
}

/// <summary>
/// Brand record with six required string keys. albums is kept as a raw string and not parsed
/// further.
/// </summary>
public class BrandItem : ModelBase
{
    public string id;
    public string name;
    public string desc;
    public string image;
    public string title;
    public string albums;

    public BrandItem() : base()
    {

    }

    public BrandItem(JsonData data) : base(data)
    {
    }

    public override void paraseData(JsonData data)
    {
        id = (string)data["id"];
        name = (string)data["name"];
        desc = (string)data["desc"];
        image = (string)data["image"];
        title = (string)data["title"];
        albums = (string)data["albums"];
    }
}

/// <summary>
/// Category record with seven required string keys. The parser does not interpret pid or path.
/// </summary>
public class CategoryItem : ModelBase
{
    public string id;
    public string pid;
    public string cate;
    public string name;
    public string path;
    public string pic;
    public string pic1;

    public CategoryItem() : base()
    {

    }

    public CategoryItem(JsonData data) : base(data)
    {
    }

    public override void paraseData(JsonData data)
    {
        id = (string)data["id"];
        pid = (string)data["pid"];
        cate = (string)data["cate"];
        name = (string)data["name"];
        path = (string)data["path"];
        pic = (string)data["pic"];
        pic1 = (string)data["pic1"];
    }
}

/// <summary>
/// DIY entry with nine required string keys.
/// </summary>
public class DIYItem : ModelBase
{
    public string id;
    public string user;
    public string title;
    public string level;
    public string version;
    public string ispublic;
    public string ser;
    public string image;
    public string time;

    public DIYItem() : base()
    {

    }

    public DIYItem(JsonData data) : base(data)
    {
    }

    public override void paraseData(JsonData data)
    {
        id = (string)data["id"];
        user = (string)data["user"];
        // The title field is filled from the "name" key, not a "title" key.
        title = (string)data["name"];
        level = (string)data["level"];
        version = (string)data["version"];
        ispublic = (string)data["ispublic"];
        ser = (string)data["ser"];
        image = (string)data["image"];
        time = (string)data["time"];
    }
}

/// <summary>
/// Notification with scalar string fields and an "image_urls" array. The array is cleared before it
/// is refilled.
/// </summary>
public class NotifyItem : ModelBase
{
    public string id;
    public string time;
    public string title;
    public string author;
    public string content;
    public string linkurl;

    public List<string> image_urls = new List<string>();

    public NotifyItem() : base()
    {

    }

    public NotifyItem(JsonData data) : base(data)
    {
    }

    public override void paraseData(JsonData data)
    {
        id = (string)data["id"];
        title = (string)data["title"];
        time = (string)data["time"];
        author = (string)data["author"];
        content = (string)data["content"];
        linkurl = (string)data["linkurl"];

        image_urls.Clear();
        JsonData uriList = data["image_urls"];
        for (int i = 0; i < uriList.Count; i++)
        {
            image_urls.Add((string)uriList[i]);
        }

    }
}

/// <summary>
/// Seller record with eight required string keys.
/// </summary>
public class SellerItem : ModelBase
{

    public string id;
    public string name;
    public string thumb;
    public string desc;
    public string phone;
    public string location;
    public string mapurl;
    public string weburl;

    public SellerItem() : base()
    {

    }

    public SellerItem(JsonData data) : base(data)
    {
    }

    public override void paraseData(JsonData data)
    {
        id = (string)data["id"];
        name = (string)data["name"];
        thumb = (string)data["thumb"];
        desc = (string)data["desc"];
        phone = (string)data["phone"];
        location = (string)data["location"];
        mapurl = (string)data["mapurl"];
        weburl = (string)data["weburl"];
    }
}

/// <summary>
/// Space entry with five required string keys. StyleItem reads the same key set.
/// </summary>
public class SpaceItem : ModelBase
{
    public string id;
    public string name;
    public string cn_name;
    public string en_name;
    public string pic;

    public SpaceItem() : base()
    {

    }

    public SpaceItem(JsonData data) : base(data)
    {
    }

    public override void paraseData(JsonData data)
    {
        id = (string)data["id"];
        pic = (string)data["pic"];
        name = (string)data["name"];
        cn_name = (string)data["cn_name"];
        en_name = (string)data["en_name"];
    }
}

/// <summary>
/// Style entry with the same keys as SpaceItem, read in the same order.
/// </summary>
public class StyleItem : ModelBase
{
    public string id;
    public string name;
    public string cn_name;
    public string en_name;
    public string pic;


    public StyleItem() : base()
    {

    }

    public StyleItem(JsonData data) : base(data)
    {
    }

    public override void paraseData(JsonData data)
    {
        id = (string)data["id"];
        pic = (string)data["pic"];
        name = (string)data["name"];
        cn_name = (string)data["cn_name"];
        en_name = (string)data["en_name"];
    }
}

/// <summary>
/// Full user profile. It is parsed either from a login reply or from the nested user object of a
/// switch-login reply.
/// </summary>
public class ProfileItem : ModelBase
{
    public int id;
    public int birth_id;
    public int parent_id;
    public int area_id;
    public int belong_id;
    public int belong_type;
    public int userlevel;
    public int usertype;
    public int userstatus;
    public int userstar;
    public int usercount;
    public int usersubcnt;
    public int userdbs;
    public string serialnum;
    public string unicode;
    public string invitecode;
    public string qrcode;
    public string username;
    public string useremail;
    public string userphone;
    public string usersex;
    public string userpic;
    public string usersite;
    public string usercity;
    public string useraddr;
    public string userdesc;
    public string usermain;

    /// <summary>
    /// id is set to 0 explicitly. The other ints keep their default 0 and the strings stay null.
    /// </summary>
    public ProfileItem() : base()
    {
        id = 0;
    }

    public ProfileItem(JsonData data) : base(data)
    {
    }

    /// <summary>
    /// All 27 keys are required. The thirteen int fields must be JSON ints, and the rest JSON
    /// strings.
    /// </summary>
    public override void paraseData(JsonData data)
    {
        id = (int)data["id"];
        birth_id = (int)data["birth_id"];
        parent_id = (int)data["parent_id"];
        area_id = (int)data["area_id"];
        belong_id = (int)data["belong_id"];
        belong_type = (int)data["belong_type"];
        userlevel = (int)data["userlevel"];
        usertype = (int)data["usertype"];
        userstatus = (int)data["userstatus"];
        userstar = (int)data["userstar"];
        usercount = (int)data["usercount"];
        usersubcnt = (int)data["usersubcnt"];
        userdbs = (int)data["userdbs"];
        serialnum = (string)data["serialnum"];
        unicode = (string)data["unicode"];
        invitecode = (string)data["invitecode"];
        qrcode = (string)data["qrcode"];
        username = (string)data["username"];
        useremail = (string)data["useremail"];
        userphone = (string)data["userphone"];
        usersex = (string)data["usersex"];
        userpic = (string)data["userpic"];
        usersite = (string)data["usersite"];
        usercity = (string)data["usercity"];
        useraddr = (string)data["useraddr"];
        userdesc = (string)data["userdesc"];
        usermain = (string)data["usermain"];


    }
}

/// <summary>
/// Reply whose "lists" elements each become a SellerItem.
/// </summary>
public class SellerData : ModelBase
{


    public List<SellerItem> lists = new List<SellerItem>();

    public SellerData() : base()
    {

    }

    public SellerData(JsonData data) : base(data)
    {
    }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        switch (status)
        {
            case ResultCode.SUCCESS:
                lists = new List<SellerItem>();

                rawdata = data["lists"];
                for (int i = 0; i < rawdata.Count; i++)
                {
                    lists.Add(new SellerItem(rawdata[i]));
                }
                break;
        }
    }
}

/// <summary>
/// Reply that carries only the ModelBase fields.
/// </summary>
public class ResetData : ModelBase
{

    public ResetData() : base()
    {

    }

    public ResetData(JsonData data) : base(data)
    {
    }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        switch (status)
        {
            case ResultCode.SUCCESS:
                break;
        }
    }
}

/// <summary>
/// Reply that carries only the ModelBase fields. Success adds nothing to parse.
/// </summary>
public class RemoveFavData : ModelBase
{

    public RemoveFavData() : base()
    {

    }

    public RemoveFavData(JsonData data) : base(data)
    {
    }

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);
        switch (status)
        {
            case ResultCode.SUCCESS:
                break;
        }
    }
}
