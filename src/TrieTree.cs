/*
 * Builds a letter trie from words and answers whole-word membership queries, counting nodes as
 * they are created.
 */
using System;

public class TrieTree {
	private TrieNode mRoot;

	public TrieTree() {
        mRoot = new TrieNode();
        // The root counts as a node, so inserting cat into an empty tree brings the count to 4.
        nodeCount++;
    }

    public int nodeCount {get; set;}

    public TrieNode GetRoot() { return mRoot; }

    public void Insert(string word)
    {
        // Words rejected by Alphabet.IsValidWord are skipped silently rather than throwing.
        if (!Alphabet.IsValidWord(word)) {
            return;
        }

        TrieNode node = mRoot;
        for (int i = 0; i < word.Length; i++)
        {	
            int index = Alphabet.GetCharIndex(word[i]);
            if (index < 0 || index >= TrieNode.SIZE) {
                throw new Exception("Invalid word: " + word + ", not all lowercase.");
            }
            if (node.mChildren[index] == null)
            {
                node.mChildren[index] = new TrieNode();
                nodeCount++;
            }

            node = node.mChildren[index];
        }

        node.mIsEnd = true;
        node.mWord = word;
    }

    public bool Query(String word)
    {
        if (!Alphabet.IsValidWord(word)) {
            return false;
        }

        TrieNode node = mRoot;

        for (int i = 0; i < word.Length; i++)
        {
            int index = Alphabet.GetCharIndex(word[i]);
            if (index < 0 || index >= TrieNode.SIZE) {
                throw new Exception("Invalid word: " + word +", not all lowercase.");
            }
            node = node.mChildren[index];
            if (node == null)
            {
                return false;
            }
        }

        // A path that exists but was never marked as a word end gives false: after inserting cat,
        // a query for ca is not found.
        return node.mIsEnd;
    }
}
