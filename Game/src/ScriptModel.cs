/*
 * Keeps named string-to-string tables in memory. AddScript registers or merges them, GetScript
 * hands them out, and RemoveScript drops them.
 */
using System.Collections.Generic;
public class ScriptModel : Model
{
    private Dictionary<string, Dictionary<string, string>> mScriptData;

    public ScriptModel() {
        mScriptData = new Dictionary<string, Dictionary<string, string>>();
    }

    public void AddScript(string name, Dictionary<string, string> data) {
        if (!mScriptData.ContainsKey(name)) {
            // The caller's dictionary itself is stored, not a copy, so later merges for this name
            // add into that same object.
            mScriptData.Add(name,data);
        } else {
            foreach(KeyValuePair<string, string> kvp in data) {
				// When merging, existing keys keep their values and only new keys are added.
				if(!mScriptData[name].ContainsKey(kvp.Key)) {
					mScriptData[name].Add(kvp.Key, kvp.Value);
				}
            }
        }
    }

    public void RemoveScript(string name) {
        if(mScriptData.ContainsKey(name)) {
            mScriptData.Remove(name);
        }
    }

    public Dictionary<string,string> GetScript(string name) {
        if (mScriptData.ContainsKey(name)) {
			return mScriptData[name];
        }
        // A missing name logs a warning and returns null.
        Logger.Log("Warning:"+name+".cs is not found!");
        return null;
    }
}
