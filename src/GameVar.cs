/// <summary>
/// Holds one setting whose varType says which field is live: sVal for strings, fVal for floats, and
/// nVal for ints and bools. For option types, nVal is an index into a value array and into
/// optionDesc. The option constructors and nextOption wrap any index at or past the array length to
/// 0, so with three options nextOption goes 0, 1, 2, 0. getIntValue and getFloatValue return the
/// option value at that index for their matching option type, and the raw field otherwise. Bools
/// are stored as ints through GameVarMgr conversions. ToString formats option types as index, value
/// and description.
/// </summary>
public class GameVar {
	public enum GameVarType { 
		STRING, 
		INT, 
		FLOAT, 
		BOOL, 
		OPTION_INT,
		OPTION_FLOAT
	}
	
	public GameVarType varType;
	public string sVal;
	public float fVal;
	public int nVal;
	
	// the following are for option menus
	public string[] optionDesc;
	public int[] nOptionValue;
	public float[] fOptionValue;
	
	// only player modifiable gamevar are persistent
	public bool persist = true; 
	
	// local client gamevars, such as graphics and sound settings
	public bool globalVar = true; 
	
	public GameVar(string s) {
		varType = GameVarType.STRING;
		sVal = s;
	}
	public GameVar(int n) {
		varType = GameVarType.INT;
		nVal = n;
	}
	public GameVar(float f) {
		varType = GameVarType.FLOAT;
		fVal = f;
	}
	public GameVar(bool b) {
		varType = GameVarType.BOOL;
		nVal = GameVarMgr.boolToInt(b);
	}
	public GameVar(string[] optionDesc, int[] optionValue, int currentIndex) {
		this.optionDesc = optionDesc;
		nOptionValue = optionValue;
		varType = GameVarType.OPTION_INT;
		nVal = currentIndex;
		if (nVal >= nOptionValue.Length) {
			nVal = 0;
		}
	}
	public GameVar(string[] optionDesc, float[] optionValue, int currentIndex) {
		this.optionDesc = optionDesc;
		fOptionValue = optionValue;
		varType = GameVarType.OPTION_FLOAT;
		nVal = currentIndex;
		if (nVal >= fOptionValue.Length) {
			nVal = 0;
		}
	}
	
	public string getOptionDesc() {
		return optionDesc[nVal];
	}
	
	public int getIntValue() {
		if (varType == GameVarType.OPTION_INT) {
			return nOptionValue[nVal];
		}
		return nVal;
	}
	public float getFloatValue() {
		if (varType == GameVarType.OPTION_FLOAT) {
			return fOptionValue[nVal];
		}
		return fVal;
	}
	public bool getBoolValue() {
		return GameVarMgr.intToBool(nVal);
	}
	public string getStringValue() {
		return sVal;
	}
	
	public void nextOption() {
		// For INT and BOOL types nothing wraps, so this simply adds 1 to nVal.
		nVal++;
		if (varType == GameVarType.OPTION_INT) {
			if (nVal >= nOptionValue.Length) {
				nVal = 0;
			}
		} else if (varType == GameVarType.OPTION_FLOAT) {
			if (nVal >= fOptionValue.Length) {
				nVal = 0;
			}
		}
	}
		
	// print
	public override string ToString() {
		if (varType == GameVarType.STRING) {
			return sVal;
		} else if (varType == GameVarType.INT) {
			return nVal.ToString();
		} else if (varType == GameVarType.FLOAT) {
			return fVal.ToString();
		} else if (varType == GameVarType.BOOL) {
			return GameVarMgr.intToBool(nVal).ToString();
		} else if (varType == GameVarType.OPTION_INT) {
			return (nVal + " = " + nOptionValue[nVal] + " (" + optionDesc[nVal] + ")");
		} else if (varType == GameVarType.OPTION_FLOAT) {
			return (nVal + " = " + fOptionValue[nVal] + " (" + optionDesc[nVal] + ")");
		}
		return string.Empty;
	} // end ToString
} // end GameVar Class
