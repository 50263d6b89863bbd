using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

// The frame loop, the FSM's enums, Util, Aes and the list base that the game rests on.
public class FoundationTests : GameTest
{
    [Fact]
    public void EffectPoolPreloadsOverFramesThroughItsCoroutine()
    {
        // Counts every EffectObject that exists in the scene, pooled or in use.
        int Pooled() { return Object.FindObjectsOfType(typeof(EffectObject)).Length; }
        // Awake started Init by name: the captured effects at once, then one effect type a frame
        Assert.Equal(4 + 6, Pooled());
        Frames(1);
        // One frame later one more effect type has been preloaded, 4 more objects, so the count
        // goes from 10 to 14.
        Assert.Equal(4 + 6 + 4, Pooled());
        Frames(2);
        // Two further frames add nothing, which shows the preload has finished after that type.
        Assert.Equal(4 + 6 + 4, Pooled());
    }

    [Fact]
    public void AMessageMovesTheHuntersFsmIntoTheStateOfTheSameName()
    {
        StartGame();
        HunterObject jeff = scene.wallUI.jeff;
        // Each input must leave the state of the same name, e.g. FSM_INPUT_ID_FIX gives
        // FSM_STATE_ID_FIX; the two frames after each message give the FSM time to switch.
        foreach (FSM_INPUT input in new[] { FSM_INPUT.FSM_INPUT_ID_FIX, FSM_INPUT.FSM_INPUT_ID_READY, FSM_INPUT.FSM_INPUT_ID_IDLE })
        {
            CFSM.SendFSMMessage(jeff, input);
            Frames(2);
            Assert.Equal(input.ToString().Replace("INPUT", "STATE"), jeff.currentState.ToString());
        }
    }

    [Fact]
    public void RandIncludesBothBounds()
    {
        HashSet<int> seen = new HashSet<int>();
        // Over 2000 draws, Rand(1, 3) has to produce 1, 2 and 3 and nothing else, so both ends are
        // included.
        for (int i = 0; i < 2000; i++) seen.Add(Util.Rand(1, 3));
        Assert.Equal(new[] { 1, 2, 3 }, seen.OrderBy(x => x));
    }

    [Fact]
    public void AesRoundTripsItsKeysAndRefusesBadData()
    {
        // Mixes ASCII with Hangul so that multi-byte UTF-8 goes through the cipher.
        byte[] plain = Encoding.UTF8.GetBytes("attackLv/healthLv/사냥꾼");
        foreach (Aes.Type type in new[] { Aes.Type.Default, Aes.Type.Simple })
        {
            byte[] cipher = Aes.Encrypt(plain, type);
            Assert.NotEqual(plain, cipher);
            Assert.True(Aes.Decrypt(cipher, type, out byte[] back));
            Assert.Equal(plain, back);
        }
        // The two keyed types must not give the same ciphertext.
        Assert.NotEqual(Aes.Encrypt(plain, Aes.Type.Default), Aes.Encrypt(plain, Aes.Type.Simple));
        // Type.None hands the bytes back unchanged.
        Assert.Equal(plain, Aes.Encrypt(plain, Aes.Type.None));
        // Three bytes are not a valid ciphertext, and data encrypted as Default does not decrypt
        // as Simple: in both cases Decrypt returns false instead of throwing.
        Assert.False(Aes.Decrypt(new byte[] { 1, 2, 3 }, Aes.Type.Simple, out _));
        Assert.False(Aes.Decrypt(Aes.Encrypt(plain, Aes.Type.Default), Aes.Type.Simple, out _));
    }

    [Fact]
    public void TheListMakesAndReloadsOneRowPerData()
    {
        StartGame();
        Click("QuestTab");
        // The quest tab shows one row for each quest in the table.
        Assert.Equal(QuestTable.questList.Count, Rows().Length);
        Click("SkillTab");
        HAObject[] rows = Rows();
        Assert.Equal(4, rows.Length);
        // The skill tab's four rows come in this fixed order.
        Assert.Equal(new[] { "Weapon Skill", "Armor Skill", "Wall Skill", "Time Machine" }, rows.Select(r => r.titleLabel.text));
        // Hands the grid two weapons in reverse table order; after one frame the rows follow the
        // given list, so UpdateData replaces the rows instead of adding to them.
        scene.mainUI.listGrid.UpdateData(new List<HADataBase> { WeaponTable.weaponList[2], WeaponTable.weaponList[1] });
        Frames(1);
        Assert.Equal(new[] { "Bone Bow", "Wooden Bow" }, Rows().Select(r => r.titleLabel.text));
    }
}
