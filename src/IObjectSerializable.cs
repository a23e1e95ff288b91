using System;

namespace WOL
{
    /// <summary>
    /// An object that ObjectSerializer writes as text and reads back.
    /// </summary>
    public interface IObjectSerializable
    {
        String GetData();
        void SetData(String data);
        void SetData(ObjectSerializer.DeserializedObject dobj);
        void SetData(IniFile settings, String[] objects);
    }
}
