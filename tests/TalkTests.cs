/*
 * Runs a GUIcharacterComicTalk on a stepped clock and checks that its five text blocks appear in
 * order, one letter at a time with pauses between blocks, that each letter plays one sound, and
 * that its TypeText coroutine yields only WaitForSeconds.
 */
using UnityEngine;
using Xunit;

public class TalkTests : GameTest
{
	[Fact]
	public void J41_ComicTalkTypesItsFiveBlocksALetterAtATimeInOrder()
	{
		GameObject board = Make("Board");
		board.AddComponent<GUIText>();
		AudioSource source = board.AddComponent<AudioSource>();
		GUIcharacterComicTalk talk = board.AddComponent<GUIcharacterComicTalk>();
		talk.sound = new AudioClip();
		talk.style = "ab";
		talk.myText = "c";
		talk.myTextAttack = "d";
		talk.simple = "e";
		talk.myText2 = "fg";

		Host.Frame(0.01f);
		Assert.Equal("a", board.guiText.text);
		Host.Frame(0.05f);
		Assert.Equal("ab", board.guiText.text);
		Host.Frame(0.05f);
		// These long frames fall in the pause before the next block, so the text must not grow
		// yet.
		Host.Frame(0.5f);
		Assert.Equal("ab", board.guiText.text);
		Host.Frame(0.2f);
		Assert.Equal("abc", board.guiText.text);
		Host.Frame(0.05f);
		Host.Frame(0.7f);
		Assert.Equal("abcd", board.guiText.text);
		Host.Frame(0.05f);
		Host.Frame(1.4f);
		Assert.Equal("abcd", board.guiText.text);
		Host.Frame(0.1f);
		Assert.Equal("abcde", board.guiText.text);
		Host.Frame(0.05f);
		Host.Frame(0.7f);
		Host.Frame(0.05f);
		Assert.Equal("abcdefg", board.guiText.text);
		// Seven letters in all, so seven one-shot sounds.
		Assert.Equal(7, source.oneShots.Count);

		System.Collections.IEnumerator typing = talk.TypeText();
		int steps = 0;
		while (typing.MoveNext())
		{
			Assert.IsType<WaitForSeconds>(typing.Current);
			++steps;
		}
		// Seven letter waits plus four waits between the five blocks.
		Assert.Equal(7 + 4, steps);
	}
}
