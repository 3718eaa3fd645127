/*
 * Contract that maps an input string to a returned string.
 */
using System;

namespace Nortetec {
	public interface CheckTextDelegate {
		String CheckText(String text);
	}
}
