/*
 * Inspector test harness where ticking execute runs the selected operation once on the next frame,
 * and Serialize turns userInfos into XML that is added to the output list when one is set.
 */
using System.Collections.Generic;
using TheInfiniteBlack.Unity.Config;
using UnityEngine;

public class SerializationTest : MonoBehaviour
{
	public UITextList output;

	public string fileName;

	public TestOperation operation;

	public bool execute;

	public TestStatus status;

	public List<UserInfo> userInfos;

	private TestStatus _status;

	protected void Start() {
	}

	protected void Update() {
		status = _status;

		// execute is cleared before the operation runs, so each time the flag is ticked only one
		// run happens.
		if( !execute ) return;

		execute = false;

		switch( operation ) {
			case TestOperation.Serialize:
				string xml = XMLMan.Serialize<List<UserInfo>>( userInfos );
				if( output != null ) output.Add( xml );
				break;
			case TestOperation.Deserialize:
				break;
		}
	}

	public enum TestOperation {
		Serialize,
		Deserialize
	}

	public enum TestStatus {
		None,
		Running,
		Error,
		Completed
	}
}
