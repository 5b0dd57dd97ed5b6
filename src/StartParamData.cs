/*
 * Model classes for two server responses, each filled by a paraseData override after the base
 * class has read the response status. ConfigParamData keeps built-in defaults and replaces them
 * with values from the response's "data" object only when the status is SUCCESS. It appends the
 * tag and language-package strings to its existing lists. StartParamData reads "type" and "param"
 * from the root of the response, and builds an ItemInfo from "param". Each explicit JsonData cast
 * needs the field to exist and hold the matching JSON type.
 */
using System;
using System.Collections.Generic;

using LitJson;

public class ConfigParamData : ModelBase
{
    /// <summary>
    /// These defaults stay in effect unless a successful response replaces them.
    /// </summary>
    public bool isDebug = true;
    public int DebugLevel = 0;
    public bool isDllDebug = true;
    public bool isLangDebug = true;
    public int APIVersion = 3;
    public int ModelAPIVersion = 3;
    public int ModelVersion = 2;
    public string Config_Magic = "SINGMR_20170417_1";
    public string Home_Url = "http://www.homesite.example";
    public string Model_Url = "http://www.modelsite.example";
    public string Version = "60";
    public string Project = "brightline";
    public string Site = "default";
    public string Company = "brightline";
    public string UserDir = "public";

    public List<String> OpenedTags = new List<String>();
    public List<String> LangPackages = new List<String>();

    public ConfigParamData()
    {

    }
    public ConfigParamData(JsonData data)
        : base(data)
    {
       
    }

    public override void paraseData  (JsonData data )
    {
        // The base call sets status, which decides whether any field is replaced.
        base.paraseData(data);
        if (status == ResultCode.SUCCESS)
        {
            //服务器返回成功                   

            JsonData dataAppStart = data["data"];

            // Each of these fields must be present in the "data" object.
            isDebug = (bool)dataAppStart["isDebug"];
            isDllDebug = (bool)dataAppStart["isDllDebug"];
            isLangDebug = (bool)dataAppStart["isLangDebug"];
            DebugLevel = (int)dataAppStart["DebugLevel"];
            APIVersion = (int)dataAppStart["APIVersion"];
            ModelVersion = (int)dataAppStart["ModelVersion"];
            ModelAPIVersion = (int)dataAppStart["ModelAPIVersion"];
            Config_Magic = (string)dataAppStart["Config_Magic"];
            Home_Url = (string)dataAppStart["Home_Url"];
            Model_Url = (string)dataAppStart["Model_Url"];
            Version = (string)dataAppStart["Version"];
            Project = (string)dataAppStart["Project"];
            Site = (string)dataAppStart["Site"];            
            Company = (string)dataAppStart["Company"];
            UserDir = (string)dataAppStart["UserDir"];


            JsonData Tags = dataAppStart["OpenedTags"];
            JsonData LangTags = dataAppStart["LangPackages"];

            // The lists are not cleared, so parsing twice leaves duplicate entries.
            for (int i = 0; i < Tags.Count; i++)
            {
                OpenedTags.Add((string)Tags[i]);
            }
            for (int i = 0; i < LangTags.Count; i++)
            {
                LangPackages.Add((string)LangTags[i]);
            }
        }
    }

    

}



public class StartParamData : ModelBase
{
    public string type;
    public ItemInfo param;
    
    public StartParamData()
    {
        
    }
    public StartParamData(JsonData data)
    : base(data)
    {

        
    }
    

    public override void paraseData(JsonData data)
    {
        base.paraseData(data);

        if (status == ResultCode.SUCCESS)
        {
            // These fields are read from the root of the response, not from a "data" object.
            this.type = (string)data["type"];
            this.param = new ItemInfo(data["param"]);
        }
    }

}
