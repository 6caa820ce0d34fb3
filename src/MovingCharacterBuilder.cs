/*
 * Once loading ends, spawns one walking character per five player levels plus one, capped at
 * seven: level 12 gives 3 and level 40 gives 7. Each is parented without moving its local
 * transform.
 */
using Thrift;
using UnityEngine;
using System.Threading.Tasks;

public class MovingCharacterBuilder : LoadingStateHandler
{
    private CharacterBuilder characterBuilder;
    private int MaxMovingCharacterCount;
    protected override Task OnLoaderKilled()
    {
        MaxMovingCharacterCount = Mathf.Min(7, _player.level / 5 + 1);
        characterBuilder = new CharacterBuilder();
        for (int lpj = 0; lpj < MaxMovingCharacterCount; lpj++)
        {
            Character customer = characterBuilder.InstatiateNewCharacter();
            customer._transform.SetParent(_transform, false);
        }
        return Task.CompletedTask;
    }
}
