// The tween scripts move their cubes as they say – Basics: both cubes by (-2, 2, 0) and back
// every second, forever; Sequences: up, turned and squashed over 2 s, played back and forth 4 times.
using UnityEngine;
using Xunit;

public class TweenTests {
	static void Near(Vector3 expected, Vector3 actual, float within = 0.05f) {
		Assert.True(Vector3.Distance(expected, actual) < within, "expected " + expected + ", got " + actual);
	}

	[Fact]
	public void BasicsCubesGoThereAndBackForever() {
		Support.Load("Basics");
		Transform a = GameObject.Find("cubeA").transform, b = GameObject.Find("cubeB").transform;
		Near(new Vector3(-102, 2, 0), a.position);
		Near(new Vector3(98, 2, 0), b.position);
		Host.Run(1);
		Near(new Vector3(-100, 0, 0), a.position, 0.15f);
		Near(new Vector3(100, 0, 0), b.position, 0.15f);
		Host.Run(9.5f);
		Near(new Vector3(-101.5f, 1.5f, 0), a.position, 0.1f);
		Near(new Vector3(98.5f, 1.5f, 0), b.position, 0.1f);
	}

	[Fact]
	public void SequenceCubeMovesTurnsSquashesAndComesBackFourTimes() {
		Support.Load("Sequences", 2);
		Transform cube = GameObject.Find("cube").transform;
		Near(new Vector3(4, 2, 0), cube.position);
		Assert.Equal(0.2f, cube.localScale.y, 1);
		Assert.Equal(135, cube.eulerAngles.y, 0);
		Host.Run(1);
		Near(new Vector3(3, 2, 0), cube.position, 0.1f);
		Host.Run(1);
		Near(Vector3.zero, cube.position, 0.1f);
		Host.Run(5);
		Assert.Equal(Vector3.zero, cube.position);
		Assert.Equal(Vector3.one, cube.localScale);
		Assert.Equal(0, cube.eulerAngles.y, 2);
	}
}
