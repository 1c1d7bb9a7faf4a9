/*
 * Unit tests check that the trie reports only whole inserted words and that the crossword panel
 * pulls across and down words out of a JSON-encoded grid.
 */
using System.Collections.Generic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class WordRulesTests {
	[Fact]
	public void TrieTreeFindsInsertedWordsOnly() {
		TrieTree tree = new TrieTree();
		tree.Insert("cat");
		tree.Insert("cats");
		tree.Insert("Dog");

		Assert.True(tree.Query("cat"));
		Assert.True(tree.Query("cats"));
		// A prefix of stored words, such as ca, is not itself a word.
		Assert.False(tree.Query("ca"));
		Assert.False(tree.Query("dog"));
		Assert.False(tree.Query("Dog"));
		Assert.Equal(5, tree.nodeCount);
		Assert.True(Alphabet.IsValidChar('z'));
		Assert.False(Alphabet.IsValidChar('Z'));
	}

	[Fact]
	public void FindWordsInMapListsAcrossAndDownWords() {
		List<string> words = CrosswordPanel.FindWordsInMap("{\"letters\":\"cart\",\"map\":\"cart|a###|t###\"}");

		// With rows separated by '|', cart reads across the top row and cat reads down the first
		// column.
		Assert.Equal(new[] { "cart", "cat" }, words);
		Assert.Empty(CrosswordPanel.FindWordsInMap("{\"map\":\"a#b|###\"}"));
	}
}
