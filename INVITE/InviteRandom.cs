using ION.Meta;
using System;
using System.Collections.Generic;
using System.Linq;

namespace INVITE
{
    /// <summary>
    /// Wraps one shared Random so the whole program draws from a single generator.
    /// </summary>
    public class InviteRandom
    {
        /// <summary>
        /// System.Random is not thread-safe, so concurrent callers must not use this without
        /// locking.
        /// </summary>
        protected static readonly Random random;
        private static InviteRandom instance;

        /// <summary>
        /// Exposes the shared random instance.
        /// By exposing this property, the use of the random generator is consistent across the
        /// entire program.
        /// </summary>
        public static InviteRandom Instance => instance;

        static InviteRandom()
        {
            random = new Random();
            instance = new InviteRandom();
        }

        public InviteRandom()
        {
        }

        public IResourceSite RandomResourceSite
        {
            get
            {
                IEnumerable<IResourceSite> resources = Island.Instance.Descendants.OfType<IResourceSite>();
                int numberOfSites = resources.Count();
                // With no resource sites the draw is 0 and the modulo below throws
                // DivideByZeroException.
                int randomResult = random.Next(0, numberOfSites * 10000);

                // With 3 sites, a draw of 20005 gives 20005 % 3 = 2, so the third resource site is
                // used.
                int chosenResourceSite = randomResult % numberOfSites;


                return resources.ElementAt(chosenResourceSite);
            }
        }

        /// <summary>
        /// The max bound is exclusive. Convert.ToInt32 throws OverflowException for values above
        /// int.MaxValue.
        /// </summary>
        public uint RandomBetween(uint min, uint max)
        {
            int minUInt = Convert.ToInt32(min);
            int maxUInt = Convert.ToInt32(max);
            return Convert.ToUInt32(random.Next(minUInt, maxUInt));
        }

        public int RandomBetween(int min, int max)
        {
            return random.Next(min, max);
        }

    }
}
