/*
 * Reads a list of filter keywords for ads from the XML text of a Unity TextAsset by deserializing
 * it with YAXLib into this class.
 */
using UnityEngine;
using YAXLib;
using System.IO;
using GoogleMobileAds.Api;

[YAXSerializableType(FieldsToSerialize = YAXSerializationFields.PublicPropertiesOnly)]
public class OpponentsKeywordsFilterForAdsData
{
    

    [YAXSerializeAs("filterKeywords")]
    [YAXCollection(YAXCollectionSerializationTypes.Recursive, EachElementName = "keyword")]
    public string[] filterKeywords;
    public static OpponentsKeywordsFilterForAdsData Load(TextAsset text)
    {
        // Parse errors are handled inside the serializer rather than thrown to the caller.
        var serializer = new YAXSerializer(typeof(OpponentsKeywordsFilterForAdsData), YAXExceptionHandlingPolicies.DoNotThrow);

        using (StringReader reader = new StringReader(text.text))
        {
            // The as cast yields null if the result is not this type.
            return serializer.Deserialize(reader) as OpponentsKeywordsFilterForAdsData;
        }
    }
}
