/*
 * Pings a web endpoint and reports the result through Passed: 0 while waiting, 1 once the request
 * finishes without error, and -1 after 10 seconds otherwise.
 */
using UnityEngine;

public class WWWTester : MonoBehaviour 
{
	private WWW www;
	private float beginTime;
	private int passed;
	
	void Start()
	{
		TryAgain();
	}
	
	void Update()
	{
		if (www.isDone && www.error == null)
		{
			passed = 1;
		}
		else if (Time.time - beginTime > 10.0f)
		{
			passed = -1;
		}
	}
	
	public int Passed()
	{
		return passed;
	}
	
	public void TryAgain()
	{
		www = new WWW("http://www.game-backend.example/masterthief/webservices/ping.php");
		beginTime = Time.time;
		passed = 0;
	}
}
