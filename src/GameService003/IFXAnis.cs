/*
 * Contract for effect objects that are set up once, then played and stopped by index.
 */
namespace GameService003
{
    public interface IFXAnis
    {
        void initFX();

        void playFX(int _iFXindex);

        void stopFX(int _iFXindex);
    }
}
