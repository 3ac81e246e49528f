/// <summary>
/// Defines marker attributes sharing the JSONAttribute base; all except the base are limited to
/// fields and properties. JSONName carries a key string, and JSONException carries a mapping error
/// message.
/// </summary>
public class JSONAttribute : System.Attribute {
	public JSONAttribute() {}
}

[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
public class JSONValue : JSONAttribute {
	public JSONValue() {}
}

[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
public class JSONOptional : JSONAttribute {
	public JSONOptional() {}
}

[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
public class JSONContainerKey : JSONAttribute {
	public JSONContainerKey() {}
}

[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
public class JSONName : JSONAttribute {
	public string name;
	public JSONName(string name) {
		this.name = name;
	}
}

public class JSONException : System.Exception {
	/// <summary>
	/// Message returns this field instead of the base exception's text, so the parameterless
	/// constructor gives a null Message.
	/// </summary>
	private string message;
	
	public JSONException() {
		
	}
	
	public JSONException(string message) {
		this.message = message;
	}
	
	public override string Message {
		get {
			return message;
		}
	}
}
