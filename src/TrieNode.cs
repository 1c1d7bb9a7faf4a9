/// <summary>
/// One trie node: a child slot per alphabet letter, an end-of-word flag and the stored word.
/// </summary>
public class TrieNode {
    public static readonly int SIZE = Alphabet.SIZE;
 
	public TrieNode[] mChildren;
    public bool mIsEnd;
    public string mWord;

    public TrieNode() {
		mChildren = new TrieNode[SIZE];
        mIsEnd = false;
    }
}
