/*
 * Tests single components without a game start. Each test resets Player, builds GameObjects with
 * the component's fields set by hand, and then calls its methods or steps time directly. Near
 * reports both vectors when they differ. The last test writes into persistentDataPath and a static
 * theme list, and undoes both in finally.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class UncalledPartsTests {
	static void Near(float x, float y, Vector2 v) {
		Assert.True(v == new Vector2(x, y), "expected (" + x + ", " + y + "), got (" + v.x + ", " + v.y + ")");
	}

	/// <summary>
	/// Each box is 5 by 3, placed on the x axis through its RectTransform, with the given inverse
	/// mass.
	/// </summary>
	static AABox Box(float x, float invMass) {
		AABox box = new GameObject("box").AddComponent<AABox>();
		box.m_Width = 5;
		box.m_Height = 3;
		box.m_InvMass = invMass;
		((RectTransform)box.transform).anchoredPosition = new Vector2(x, 0f);
		return box;
	}

	[Fact]
	public void AABoxesPushApartByInverseMassThenStepAndStop() {
		Player.Reset();
		AABox a = Box(0f, 1f), b = Box(4.6f, 3f);
		Player.Step(0.1f);

		// Half widths 2.5 overlap by 0.4 (integer halves of 2 would leave a gap).
		Assert.True(a.CollisionTest(b));
		// The 0.4 overlap is split by inverse mass, 1 to 3: a moves 0.1 left to -0.1 and b moves
		// 0.3 right to 4.9.
		Near(-0.1f, 0f, a.position);
		Near(4.9f, 0f, b.position);

		a.m_Damping = 0.5f;
		a.acceleration = new Vector2(0f, -20f);
		// With damping and a downward pull, a 0.1 step still moves a, and UpdateUIPosition copies
		// the result to the anchored position.
		a.UpdatePosition(0.1f);
		Assert.False(a.IsStopped());
		a.UpdateUIPosition();
		Near(-0.15f, -0.2f, ((RectTransform)a.transform).anchoredPosition);

		a.m_Damping = 0f;
		a.acceleration = Vector2.zero;
		// With neither damping nor acceleration, one more step leaves a stopped.
		a.UpdatePosition(0.1f);
		Assert.True(a.IsStopped());
	}

	[Fact]
	public void DragEventSynLocksEachSwipeToOneScrollRect() {
		Player.Reset();
		DragEventSyn syn = new GameObject("syn").AddComponent<DragEventSyn>();
		syn.mHorizontalScrollRect = new GameObject("h").AddComponent<ScrollRect>();
		syn.mVerticalScrollRect = new GameObject("v").AddComponent<ScrollRect>();
		syn.mHorizontalScrollRect.content = (RectTransform)new GameObject("hc").transform;
		syn.mVerticalScrollRect.content = (RectTransform)new GameObject("vc").transform;

		// A press at the origin and a position of (10, 3) lean horizontal, so only the horizontal
		// content moves, by the delta's x of 5, and the event's y is held at 3.
		PointerEventData e = new PointerEventData { pressPosition = Vector2.zero, position = new Vector2(10f, 3f) };
		syn.OnBeginDrag(e);
		e.position = new Vector2(15f, 7f);
		e.delta = new Vector2(5f, 4f);
		syn.OnDrag(e);
		syn.OnEndDrag(e);
		Near(5f, 0f, syn.mHorizontalScrollRect.content.anchoredPosition);
		Near(15f, 3f, e.position);
		Near(0f, 0f, syn.mVerticalScrollRect.content.anchoredPosition);

		// A start at (3, 10) leans vertical: the horizontal rect is switched off and the vertical
		// content takes the delta's y of 4.
		e = new PointerEventData { pressPosition = Vector2.zero, position = new Vector2(3f, 10f) };
		syn.OnBeginDrag(e);
		e.delta = new Vector2(5f, 4f);
		syn.OnDrag(e);
		syn.OnEndDrag(e);
		Assert.False(syn.mHorizontalScrollRect.horizontal);
		Near(5f, 0f, syn.mHorizontalScrollRect.content.anchoredPosition);
		Near(0f, 4f, syn.mVerticalScrollRect.content.anchoredPosition);
	}

	[Fact]
	public void FreePropAnimTurnsFreeThenBlingsUnlessDismissed() {
		Player.Reset();
		GameObject go = new GameObject("prop");
		FreePropAnimController anim = go.AddComponent<FreePropAnimController>();
		anim.m_Animator = go.AddComponent<Animator>();
		anim.m_FreeBling = new GameObject("bling");
		anim.m_TurnToFree = new GameObject("turn");
		anim.m_TextBg = new GameObject("text_bg");
		anim.m_ItemTp = new GameObject("item");
		int dismissed = 0;
		anim.onDismiss = () => dismissed++;

		anim.PlayTurnToFreeAnim();
		// Nothing plays in the first 0.4 seconds. By 0.6 word1 plays with the turn shown and the
		// item hidden, and by 2.6 word plays with the bling.
		Player.Run(0.4f);
		Assert.Null(anim.m_Animator.state);
		Player.Run(0.2f);
		Assert.Equal("word1", anim.m_Animator.state);
		Assert.True(anim.m_TurnToFree.activeSelf);
		Assert.False(anim.m_ItemTp.activeSelf);
		Player.Run(2f);
		Assert.Equal("word", anim.m_Animator.state);
		Assert.True(anim.m_FreeBling.activeSelf);
		Assert.False(anim.m_TurnToFree.activeSelf);

		anim.PlayTurnToFreeAnim();
		Player.Run(1f);
		Assert.True(anim.m_TurnToFree.activeSelf);
		// Dismissing twice calls onDismiss once and restores word1 with only the item shown.
		anim.Dismiss();
		anim.Dismiss();
		Player.Run(3f);
		Assert.Equal(1, dismissed);
		Assert.Equal("word1", anim.m_Animator.state);
		Assert.True(anim.m_ItemTp.activeSelf);
		Assert.False(anim.m_FreeBling.activeSelf);
		Assert.False(anim.m_TurnToFree.activeSelf);
	}

	[Fact]
	public void RewardPropsFollowTheCountdownOrNoCountdownRates() {
		const int DRAWS = 4000;
		int[] timed = new int[3], untimed = new int[3];
		for (int i = 0; i < DRAWS; i++) {
			timed[(int)RewardPropUtil.GetRewardRandom(true)]++;
			untimed[(int)RewardPropUtil.GetRewardRandom(false)]++;
		}
		// Expected shares of 1..99: time 30, shuffle 20, hint 49; without countdown shuffle 40, hint 59.
		Assert.InRange(timed[(int)RewardPropUtil.REWARD_PROP.PropTime], DRAWS * 25 / 99, DRAWS * 35 / 99);
		Assert.InRange(timed[(int)RewardPropUtil.REWARD_PROP.PropShuffle], DRAWS * 15 / 99, DRAWS * 25 / 99);
		// Without a countdown, no time prop is ever drawn.
		Assert.Equal(0, untimed[(int)RewardPropUtil.REWARD_PROP.PropTime]);
		Assert.InRange(untimed[(int)RewardPropUtil.REWARD_PROP.PropShuffle], DRAWS * 35 / 99, DRAWS * 45 / 99);
	}

	[Fact]
	public void ThemeSpritesPastTheLocalThemesComeFromBundles() {
		Player.Reset();
		GameObject go = new GameObject("bg_root");
		SpriteRenderer bg = new GameObject("theme_bg").AddComponent<SpriteRenderer>();
		bg.transform.SetParent(go.transform);
		// The file at theme/9 under persistentDataPath serves as theme 9's bundle and holds the
		// sprite name b9.
		string bundle = Path.Combine(Application.persistentDataPath, "theme", "9");
		Directory.CreateDirectory(Path.GetDirectoryName(bundle));
		File.WriteAllText(bundle, "{ \"b9\": {} }");
		// One downloaded theme beyond the nine built-in ones.
		ThemeManager.mThemeItems = new List<ThemeItem>();
		for (int i = 0; i <= ThemeManager.LOCAL_THEME_COUNT; i++) {
			ThemeManager.mThemeItems.Add(new ThemeItem { id = i });
		}
		try {
			// Theme 8 is built in and gives sprite b8; theme 9 is past the local count and is read
			// from the bundle file.
			ThemeManager.OnChangeThemeSprite(8, go);
			Assert.Equal("b8", bg.sprite.name);
			ThemeManager.OnChangeThemeSprite(9, go);
			Assert.NotNull(bg.sprite);
			Assert.Equal("b9", bg.sprite.name);
		} finally {
			// The static list and the file are reset so later tests see no extra theme.
			ThemeManager.mThemeItems = null;
			File.Delete(bundle);
		}
	}
}
