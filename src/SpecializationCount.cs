/*
 * Pairs a specialization with a count. Both values are fixed by the constructor and only read
 * afterwards.
 */
namespace Planetbase
{
    public class SpecializationCount
    {
        private Specialization mSpecialization;
        private int mCount;

        public SpecializationCount(Specialization specialization, int count)
        {
            mSpecialization = specialization;
            mCount = count;
        }

        public Specialization getSpecialization()
        {
            return mSpecialization;
        }

        public int getCount()
        {
            return mCount;
        }
    }
}
