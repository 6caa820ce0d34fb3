/*
 * Describes one tutorial step: its kind, key, flags, delay, tutor and building. SetParams fills
 * every field and returns the same instance, which allows chained construction. The type string is
 * turned into a Types value by Enum.Parse, which is case-sensitive and throws ArgumentException
 * when the name is not a member, so "Dialog" fails where "dialog" works.
 */
using System;
using YAXLib;

[YAXSerializableType(FieldsToSerialize = YAXSerializationFields.PropertiesOnly)]
public class TrainingStep
{
#pragma warning disable 0169
    public enum Types{ focus, dialog, open, wait, task, events,selectName, invitation , checkpoint }
#pragma warning restore 0169
    public Types type;
    [YAXAttributeForClass][YAXSerializeAs("isPrimary")] public bool isPrimary;
    [YAXAttributeForClass][YAXSerializeAs("closeAll")] public bool closeAll;
    [YAXAttributeForClass][YAXSerializeAs("delay")] public float delay;
    
    [YAXAttributeForClass][YAXSerializeAs("key")] public string key = string.Empty;
    /// <summary>
    /// Steps are locked unless the data says otherwise.
    /// </summary>
    [YAXAttributeForClass][YAXSerializeAs("locked")] public bool locked = true;
    [YAXAttributeForClass][YAXSerializeAs("tutor")] public string tutor = string.Empty;
    [YAXAttributeForClass][YAXSerializeAs("inBuilding")] public string inBuilding = string.Empty;
    public string loadSkip = string.Empty;

    public TrainingStep SetParams(string type, string key, bool isPrimary, bool closeAll, bool locked,float delay,
        string tutor, string inBuilding, string loadSkip)
    {
        this.type = (Types)Enum.Parse(typeof(Types), type);
        this.key = key;
        this.tutor = tutor;
        this.isPrimary = isPrimary;
        this.closeAll = closeAll;
        this.locked = locked;
        this.delay = delay;
        this.inBuilding = inBuilding;
        this.loadSkip = loadSkip;

        return this;
    }

}
