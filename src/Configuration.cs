using Ixvera.Proglibs.Dus;

namespace Ixvera.IFace.Rsi {
	/// <summary> Encapsulates the Configuration custom type declared in RSi.if.</summary>
	public class Configuration 
	{
		/// <summary> Default constructor. Initializes all member variables.</summary>
		public Configuration()
		{ 
		 }

		/// <summary> Copy constructor.</summary>
		/// <param name="orig">The Configuration to make a copy of.</param>
		public Configuration(Configuration orig)
		{
			// Both fields are value types, so the copy shares nothing with orig. A null orig
			// throws NullReferenceException.
			Enabled = orig.Enabled; 
			NbOfPasses = orig.NbOfPasses; 
		}
    
        /// <summary> Gets the hash code for this Configuration.</summary>
        /// <returns> An integer containing the hash code.</returns>
        public override int GetHashCode()
		{
			// XOR of the field hashes, so instances that are equal under == always hash alike. The
			// leading 0 is only a neutral seed.
			return 0 ^ Enabled.GetHashCode() ^ NbOfPasses.GetHashCode();
 		} // GetHashCode()

		/// <summary> Compares this Configuration to another object.</summary>
        /// <param name="obj">The object to which to compare.</param>
        /// <returns> True if equal, false if not equal.</returns>
        public override bool Equals(object obj)
        {
        	// Defers to operator ==, so a subclass instance also compares by fields, and a null
        	// obj gives false.
        	return obj is Configuration && this == (Configuration) obj;
        } // Equals

		 
        /// <summary> Compares two Configurations.</summary>
        /// <param name="lhs">The left hand side max.</param>
        /// <param name="rhs">The right hand side max.</param>
        /// <returns>True if they are equal, false if not equal.</returns>
        public static bool operator == (Configuration lhs, Configuration rhs)
        {
        	// If both are NULL, or both are same instance, return true.
        	if (ReferenceEquals(lhs, rhs))
        		return true;

        	// If lhs is NULL, or if rhs is NULL, return false.
            if (lhs is null || rhs is null)
                return false;
                
			// Compares fields only, never identity. A new field must be added here, in
			// GetHashCode, in the copy constructor and in ConfigurationMarshaller together.
			return	
			true
		
			// Normal attributes
			 && lhs.Enabled == rhs.Enabled
			 && lhs.NbOfPasses == rhs.NbOfPasses
 		;
        }

        /// <summary> Inequality comparison.</summary>
        /// <param name="lhs">The left hand side max.</param>
        /// <param name="rhs">The right hand side max.</param>
        /// <returns>True if they are not equal, false if they are equal.</returns>
        public static bool operator != (Configuration lhs, Configuration rhs)
        {
        	// Defined through == so the two operators can never disagree.
        	return !(lhs == rhs);
        }
        
		/// <summary> Converts instances to human readable format for easy debugging.</summary>
        /// <returns> A string containing the value converted to a string.</returns>
        public override string ToString()
        {
        	// For example, enabled true with 3 passes gives "Configuration; enabled=True;
        	// nb_of_passes=3".
        	System.Text.StringBuilder sb = new System.Text.StringBuilder();

        	sb.Append("Configuration");
	       	sb.Append("; enabled="); sb.Append(Enabled.ToString());
	       	sb.Append("; nb_of_passes="); sb.Append(NbOfPasses.ToString());

        	return sb.ToString();
        } // ToString()
 
		// Normal attributes
		/// <summary>Gets or sets Enabled.</summary>
		public bool Enabled { get; set; }

		/// <summary>Gets or sets NbOfPasses.</summary>
		public int NbOfPasses { get; set; }

	} // Configuration
} // namespace Ixvera.IFace.Rsi
