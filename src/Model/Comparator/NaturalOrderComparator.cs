using System;
using System.Collections;

namespace EasyBill.Model.Comparator
{
    /// <summary>
    /// Sorts labels so digit runs compare by value, e.g. "T2" before "T10", with an index past the
    /// end read as the '*' sentinel.
    /// </summary>
    public class NaturalOrderComparator : IComparer
    {
        /// <summary>
        /// Compares two digit runs from their start: the longer run wins, and on equal length the
        /// first differing digit decides. For "12" vs "9", the '*' after 9 comes first, so +1.
        /// </summary>
        private int compareRight(String a, String b)
        {
            int bias = 0;
            int ia = 0;
	        int ib = 0;

	/* The longest run of digits wins.  That aside, the greatest
	   value wins, but we can't know that it will until we've scanned
	   both numbers to know that they have the same magnitude, so we
	   remember it in BIAS. */
            for (;; ia++, ib++) 
            {
                char ca = charAt(a, ia);
                char cb = charAt(b, ib);

		        if (!char.IsDigit(ca) && !char.IsDigit(cb))
			        return bias;
		        else if (!char.IsDigit(ca))
			        return -1;
		        else if (!char.IsDigit(cb))
			        return +1;
		        else if (ca < cb) 
                {
                    if (bias == 0)
                    bias = -1;
                }
                else if (ca > cb) 
                {
                    if (bias == 0)
                        bias = +1;
                }
                else if (ca == '-' && cb == '-')
                    return bias;
            }		
        }


        public int Compare(Object o1, Object o2)
        {
	    String a = o1.ToString();
    	String b = o2.ToString();

	    int ia = 0, ib = 0;
	    int nza = 0, nzb = 0;
	    char ca, cb;

	      while (true) 
          { 
	        /* Only count the number of zeroes leading the last number compared; they are kept
	           once both strings are exhausted */
	        if (charAt(a, ia) != '*' || charAt(b, ib) != '*')
	            nza = nzb = 0;
            
	        ca = charAt(a, ia);
	        cb = charAt(b, ib);

	        /* skip over leading spaces or zeros */
	        while (char.IsWhiteSpace(ca) || ca == '0') 
            {
	        if(ca == '0')
		        nza++;
	        else /* Only count consecutive zeroes */
		        nza = 0;
                ca = charAt(a, ++ia);
            }

	        while (char.IsWhiteSpace(cb) || cb == '0') 
            {
                if (cb == '0') nzb++; else nzb = 0;
                cb = charAt(b, ++ib);
            }

	        /* Process run of digits */
	        if (char.IsDigit(ca) && char.IsDigit(cb)) 
            {
		        // A zero result means the runs are equal in value, and the loop continues with the
		        // characters after them.
		        int bias = compareRight(a.Substring(ia), b.Substring(ib));
		        if (bias != 0)
                    return bias;
	        } 

	        // Both strings are exhausted; the side with more leading zeros on its last number
	        // sorts later, e.g. "a01" after "a1".
	        if (ca == '*' && cb == '*') 
            {
                return (nza - nzb);
	        }
	    
	        if (ca < cb)
		        return -1;
	        else if (ca > cb)
		        return +1;

            ++ia; ++ib;
	    } 
	}


	// We intend charAt(s, i) to return '*' if i >= s.length().
	// This method does so.
    private static char charAt(String s, int i)
    {
        // The '*' sentinel also ends comparison if a real '*' appears at the same position in both
        // strings.
        if (i >= s.Length) 
		    return '*';
        else
		    return s[i];
    }
    
    }
}
