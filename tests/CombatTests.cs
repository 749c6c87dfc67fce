using UnityEngine;
using Xunit;

public class CombatTests
{
    [Fact]
    public void GruntSmoke()
    {
        TestHost.Load("Gameplay");
        var prefab = Resources.Load<GameObject>("Prefabs/Enemies/Grunt");
        Assert.NotNull(prefab);
        var go = Object.Instantiate(prefab, new Vector3(3, 0, 0), Quaternion.identity);
        var data = go.GetComponent<CharacterDataController>();
        data.LoadCharacter(data.DefaultCharacter);
        TestHost.Frames(5);
        Assert.True(go.GetComponent<AIEntity>().Started);
        Assert.Equal(60f, data.Stats.CurrentHealth);
    }
}
