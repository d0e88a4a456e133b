/*
 * A serializable snapshot of tracked variables at the start of day dayNum.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[System.Serializable]
public class SaveDayStartVariableState {
    [XmlAttribute]
    public int dayNum;
    public List<SaveVariableState> SavedVariables;
}
