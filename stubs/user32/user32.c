/*
 * Stand-in for the Windows user32 library (not the real one): the one function that the component
 * imports. No window is known to it, so GetActiveWindow answers 0.
 */
#include <stdint.h>

intptr_t GetActiveWindow(void)
{
	return 0;
}
