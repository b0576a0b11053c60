/// <summary>
/// Holds an event type name and its arguments. The type-only constructor leaves the arguments null,
/// and a single argument is wrapped in a one-element array.
/// </summary>
public class GMEvent {
	private object[] eventArgs;
	private string eventType = string.Empty;

	public GMEvent(string type) {
		eventType = type;
	}

	public GMEvent(string type, object arg) {
		eventType = type;
		eventArgs = new object[1];
		eventArgs[0] = arg;
	}

	public GMEvent(string type, object[] args) {
		eventType = type;
		eventArgs = args;
	}

	public string EventType {
		get {
			return eventType;
		}
	}

	public object[] EventArgs {
		get {
			return eventArgs;
		}
	}
	
	public override string ToString () {
		return string.Format ("[GMEvent: EventType={0}, EventArgs={1}]", EventType, EventArgs);
	}
}
